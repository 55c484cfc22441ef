/*
 * Two HTML options; NoOptions is zero, so it is the default value of the type.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum HtmlOptions : int
    {
        NoOptions = 0,
        ConvertHtmlToText = 1,
    }
}
