/*
 * Each non-zero value is a distinct single bit, so values combined with OR stay separable.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum DeliveryNotify : int
    {
        None = 0,
        OnSuccess = 2,
        OnFailure = 4,
        Delay = 8,
        Never = 16,
    }
}
