/*
 * Quote styles; EASendMailStyle is zero, so it is the default value.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum QuoteStyle : int
    {
        EASendMailStyle = 0,
        OutlookExpressStyle = 1,
        OutlookStyle = 2,
    }
}
