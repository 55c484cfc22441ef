/*
 * Declares an agile, default-activatable MIME attachment. It can be loaded from a file name
 * asynchronously or from a name plus bytes in memory, and it can be saved to a file. Its MIME part
 * properties are implemented explicitly, so they are visible only through an IMimePartPtr
 * reference. The public SaveAsAsync has the same signature as the interface method, so it also
 * satisfies IMimePartPtr.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(117964807u)]
    [Windows.Foundation.Metadata.ThreadingAttribute(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.MarshalingBehaviorAttribute(Windows.Foundation.Metadata.MarshalingType.Agile)]
    public sealed class Attachment : IMimePartPtr, IAttachmentOperations, Windows.Foundation.IStringable
    {
        public extern Attachment();

        public extern Windows.Foundation.IAsyncAction SaveAsAsync([System.Runtime.InteropServices.In] string
        fileName, [System.Runtime.InteropServices.In] bool bOverwrite);
        public extern Windows.Foundation.IAsyncAction LoadAsync([System.Runtime.InteropServices.In] string fileName);
        /// <summary>
        /// ReadOnlyArray declares content as an input-only array under Windows Runtime array
        /// marshaling.
        /// </summary>
        public extern void Load([System.Runtime.InteropServices.In] string fileName, [System.Runtime.InteropServices.In]
        [System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] content);
        /// <summary>
        /// Each explicit member from here on is reachable only after an Attachment is cast to
        /// IMimePartPtr.
        /// </summary>
        extern HeaderCollection2 IMimePartPtr.Headers { get; }
        extern MimePartList IMimePartPtr.MimeParts { get; }
        extern bool IMimePartPtr.IsBodyText { get; }
        extern string IMimePartPtr.Boundary { get; set; }
        extern string IMimePartPtr.Charset { get; set; }
        extern string IMimePartPtr.ContentID { get; }
        extern byte[] IMimePartPtr.EncodedContent { get; }
        extern int IMimePartPtr.EncodedLength { get; }
        extern string IMimePartPtr.Name { get; }
        extern string IMimePartPtr.ReportType { get; set; }
        extern string IMimePartPtr.Source { get; }
        extern ContentTransferEncoding IMimePartPtr.TransferEncoding { get; set; }
        extern byte[] IMimePartPtr.UnencodeContent { get; set; }
        public sealed override extern string ToString();
        extern string Windows.Foundation.IStringable.ToString();
    }
}
