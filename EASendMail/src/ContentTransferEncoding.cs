/*
 * Fixed codes for content transfer encodings. They do not line up with the numbering of
 * TransferEncoding, so convert between the two by name, not by value.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum ContentTransferEncoding : int
    {
        Encoding7bit = 0,
        Encoding8bit = 1,
        EncodingQuotedPrintable = 2,
        EncodingBase64 = 3,
        Encoding8bitNoWrap = 4,
    }
}
