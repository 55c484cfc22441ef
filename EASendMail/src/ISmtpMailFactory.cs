/*
 * Declares the activation factory exclusive to MailMessage. CreateSmtpMail backs a MailMessage
 * constructor that takes one string argument.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(MailMessage))]
    [Windows.Foundation.Metadata.GuidAttribute(3050551903u, 32465, 24480, 87, 138, 212,
    161, 247, 236, 45, 37)]
    internal interface ISmtpMailFactory
    {
        EASendMail.MailMessage CreateSmtpMail([System.Runtime.InteropServices.In] string p0);
    }
}
