/*
 * Declares the static interface exclusive to ServerProfile. Its FromString returns a ServerProfile
 * built from one string.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(ServerProfile))]
    [Windows.Foundation.Metadata.GuidAttribute(456977797u, 24333, 21414, 118, 233, 184,
    13, 67, 29, 224, 179)]
    internal interface ISmtpServerStatic
    {
        EASendMail.ServerProfile FromString([System.Runtime.InteropServices.In] string v);
    }
}
