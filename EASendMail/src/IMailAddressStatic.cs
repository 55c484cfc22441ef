/*
 * Declares the static interface exclusive to MailAddress, through which the projected static
 * MailAddress.FromString is dispatched.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(EASendMail.MailAddress))]
    [Windows.Foundation.Metadata.GuidAttribute(3072491499u, 59545, 22301, 108, 253, 145,
    65, 191, 234, 2, 12)]
    internal interface IMailAddressStatic
    {
        EASendMail.MailAddress FromString([System.Runtime.InteropServices.In] string v);
    }
}
