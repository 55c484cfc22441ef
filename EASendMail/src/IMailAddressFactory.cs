/*
 * Declares the activation factory exclusive to MailAddress. CreateMailAddress with one string
 * backs the address-only constructor, and CreateMailAddress with two strings backs the
 * name-and-address constructor. Each overload has its own numbered name at the binary interface.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(EASendMail.MailAddress))]
    [Windows.Foundation.Metadata.GuidAttribute(2414981754u, 15485, 22781, 85, 199, 116,
    26, 42, 182, 187, 17)]
    internal interface IMailAddressFactory
    {
        [Windows.Foundation.Metadata.OverloadAttribute("CreateMailAddress1")]
        EASendMail.MailAddress CreateMailAddress([System.Runtime.InteropServices.In] string p0);
        [Windows.Foundation.Metadata.OverloadAttribute("CreateMailAddress2")]
        EASendMail.MailAddress CreateMailAddress([System.Runtime.InteropServices.In] string p0, [System.Runtime.InteropServices.In] string p1);
    }
}
