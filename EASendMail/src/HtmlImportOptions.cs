/*
 * NoOptions is zero and every other value is a distinct single bit, so options combined with OR
 * stay separable.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum HtmlImportOptions : int
    {
        NoOptions = 0,
        ImportLocalPictures = 1,
        ImportHttpPictures = 2,
        ImportCss = 4,
        ErrorThrowException = 8,
    }
}
