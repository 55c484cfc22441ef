/*
 * EncodingAuto is zero and so is the default value; the numbering differs from
 * ContentTransferEncoding.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum TransferEncoding : int
    {
        EncodingAuto = 0,
        EncodingQuotedPrintable = 1,
        EncodingBase64 = 2,
        EncodingNone = 3,
    }
}
