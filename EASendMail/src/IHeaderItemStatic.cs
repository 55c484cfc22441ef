/*
 * Declares the static interface exclusive to HeaderItem. Its FromString is the method that
 * HeaderItem exposes as the static HeaderItem.FromString.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(EASendMail.HeaderItem))]
    [Windows.Foundation.Metadata.GuidAttribute(2552874963u, 37356, 23491, 107, 36, 15,
    78, 56, 60, 83, 56)]
    internal interface IHeaderItemStatic
    {
        EASendMail.HeaderItem FromString([System.Runtime.InteropServices.In] string v);
    }
}
