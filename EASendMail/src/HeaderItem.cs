/*
 * Declares an agile header entry that is built from one combined string, or from a key and value
 * with an optional showAnyway flag, or through the static FromString. Only the factory attribute
 * is present, so there is no parameterless constructor. The three constructors map to the three
 * CreateHeaderItem overloads, and FromString is dispatched through IHeaderItemStatic.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(typeof(IHeaderItemFactory),
    117964807u)]
    [Windows.Foundation.Metadata.StaticAttribute(typeof(IHeaderItemStatic), 117964807u)]
    [Windows.Foundation.Metadata.ThreadingAttribute(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.MarshalingBehaviorAttribute(Windows.Foundation.Metadata.MarshalingType.Agile)]
    public sealed class HeaderItem : HeaderItemBase, Windows.Foundation.IStringable
    {
        public extern HeaderItem([System.Runtime.InteropServices.In] string keyvalue);
        public extern HeaderItem([System.Runtime.InteropServices.In] string headerKey,
        [System.Runtime.InteropServices.In] string headerValue);
        public extern HeaderItem([System.Runtime.InteropServices.In] string headerKey,
        [System.Runtime.InteropServices.In] string headerValue, [System.Runtime.InteropServices.In] bool showAnyway);

        public static extern EASendMail.HeaderItem FromString([System.Runtime.InteropServices.In] string v);

        public extern string SubValue([System.Runtime.InteropServices.In] string subKey);
        public sealed override extern string ToString();
        extern string Windows.Foundation.IStringable.ToString();
    }
}
