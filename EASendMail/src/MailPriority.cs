/*
 * Priority levels; Normal is zero, so it is the default value.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum MailPriority : int
    {
        Normal = 0,
        High = 1,
        Low = 2,
    }
}
