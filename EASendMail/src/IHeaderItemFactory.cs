/*
 * Declares the activation factory that is exclusive to HeaderItem. Its three CreateHeaderItem
 * overloads take one, two or three arguments and match the HeaderItem constructors in that order.
 * The overload attributes give them the names CreateHeaderItem1 to CreateHeaderItem3 at the binary
 * interface.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(EASendMail.HeaderItem))]
    [Windows.Foundation.Metadata.GuidAttribute(4166110175u, 63888, 22221, 67, 228, 175,
    25, 217, 205, 208, 38)]
    internal interface IHeaderItemFactory
    {
        [Windows.Foundation.Metadata.OverloadAttribute("CreateHeaderItem1")]
        EASendMail.HeaderItem CreateHeaderItem([System.Runtime.InteropServices.In] string p0);
        [Windows.Foundation.Metadata.OverloadAttribute("CreateHeaderItem2")]
        EASendMail.HeaderItem CreateHeaderItem([System.Runtime.InteropServices.In] string p0, [System.Runtime.InteropServices.In] string p1);
        [Windows.Foundation.Metadata.OverloadAttribute("CreateHeaderItem3")]
        EASendMail.HeaderItem CreateHeaderItem([System.Runtime.InteropServices.In] string p0, [System.Runtime.InteropServices.In] string p1, [System.Runtime.InteropServices.In] bool p2);
    }
}
