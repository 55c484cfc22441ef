/*
 * Declares an agile certificate class that adds only default activation and an explicit
 * IStringable.ToString to what it inherits from CertificateBase. Callers reach that ToString only
 * through an IStringable reference.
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
    public sealed class Certificate : CertificateBase, Windows.Foundation.IStringable
    {
        public extern Certificate();
        extern string Windows.Foundation.IStringable.ToString();
    }
}
