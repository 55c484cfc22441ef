/*
 * Declares a public contract, identified by a Guid, for a MIME part. It pairs an asynchronous save
 * with properties that describe the part's headers, nested parts and content. Some of the
 * properties are read-only and others are settable. Attachment implements the contract and exposes
 * its properties only explicitly.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.GuidAttribute(1284431631u, 23411, 20547, 94, 50, 76,
    151, 110, 145, 19, 78)]
    public interface IMimePartPtr
    {
        Windows.Foundation.IAsyncAction SaveAsAsync([System.Runtime.InteropServices.In] string fileName,
        [System.Runtime.InteropServices.In] bool bOverwrite);
        HeaderCollection2 Headers { get; }
        MimePartList MimeParts { get; }
        bool IsBodyText { get; }
        string Boundary { get; set; }
        string Charset { get; set; }
        string ContentID { get; }
        /// <summary>
        /// EncodedContent and EncodedLength are read-only, while UnencodeContent also has a setter.
        /// </summary>
        byte[] EncodedContent { get; }
        int EncodedLength { get; }
        string Name { get; }
        string ReportType { get; set; }
        string Source { get; }
        ContentTransferEncoding TransferEncoding { get; set; }
        byte[] UnencodeContent { get; set; }
    }
}
