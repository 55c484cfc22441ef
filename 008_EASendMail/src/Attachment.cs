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
        public extern void Load([System.Runtime.InteropServices.In] string fileName, [System.Runtime.InteropServices.In]
        [System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] content);
        public sealed override extern string ToString();
        extern string Windows.Foundation.IStringable.ToString();
    }
}
