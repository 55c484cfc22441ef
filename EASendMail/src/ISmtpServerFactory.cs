/*
 * Declares the activation factory exclusive to ServerProfile, with one creation overload that
 * takes a string and another that takes a string and an int. The overload attributes name them
 * CreateSmtpServer1 and CreateSmtpServer2 at the binary interface.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(ServerProfile))]
    [Windows.Foundation.Metadata.GuidAttribute(2547401073u, 27113, 23229, 72, 72, 183,
    210, 129, 19, 146, 53)]
    internal interface ISmtpServerFactory
    {
        [Windows.Foundation.Metadata.OverloadAttribute("CreateSmtpServer1")]
        EASendMail.ServerProfile CreateSmtpServer([System.Runtime.InteropServices.In] string p0);
        [Windows.Foundation.Metadata.OverloadAttribute("CreateSmtpServer2")]
        EASendMail.ServerProfile CreateSmtpServer([System.Runtime.InteropServices.In] string p0, [System.Runtime.InteropServices.In] int p1);
    }
}
