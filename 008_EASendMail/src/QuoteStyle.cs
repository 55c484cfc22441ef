namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    internal enum QuoteStyle : int
    {
        EASendMailStyle = 0,
        OutlookExpressStyle = 1,
        OutlookStyle = 2,
    }
}
