namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    internal enum HtmlOptions : int
    {
        NoOptions = 0,
        ConvertHtmlToText = 1,
    }
}
