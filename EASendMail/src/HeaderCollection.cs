/*
 * Declares an agile collection of HeaderItem objects that works as a Windows Runtime vector and
 * adds lookups and edits keyed by header name. Callers use either the positional vector members or
 * the key-based helpers. The helpers take the key and value as separate strings or together as one
 * string. All bodies are extern and come from the implementing component, and the overload
 * attributes give each same-named overload its own name at the binary interface.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    /// <summary>
    /// There is no factory attribute, so only the parameterless constructor can be activated.
    /// </summary>
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(117964807u)]
    [Windows.Foundation.Metadata.ThreadingAttribute(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.MarshalingBehaviorAttribute(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [System.Reflection.DefaultMemberAttribute("Item")]
    public sealed class HeaderCollection : Windows.Foundation.Collections.IVector<EASendMail.HeaderItem>,
    Windows.Foundation.Collections.IIterable<EASendMail.HeaderItem>, Windows.UI.Xaml.Interop.IBindableIterable,
    IHeaderCollection, Windows.Foundation.IStringable
    {
        public extern HeaderCollection();
        public extern void RemoveAtEnd();
        /// <summary>
        /// IndexOf matches by HeaderItem object, whereas SearchKey, GetValueOfKey and RemoveKey
        /// take a header key string.
        /// </summary>
        public extern bool IndexOf([System.Runtime.InteropServices.In] EASendMail.HeaderItem value,
        out uint index);
        public extern void Append([System.Runtime.InteropServices.In] EASendMail.HeaderItem value);
        public extern void InsertAt([System.Runtime.InteropServices.In] uint index, [System.Runtime.InteropServices.In] EASendMail.HeaderItem value);
        public extern void Clear();
        public extern EASendMail.HeaderItem GetAt([System.Runtime.InteropServices.In] uint index);
        public extern void SetAt([System.Runtime.InteropServices.In] uint index, [System.Runtime.InteropServices.In] EASendMail.HeaderItem value);
        public extern void RemoveAt([System.Runtime.InteropServices.In] uint index);
        /// <summary>
        /// GetMany fills the array the caller supplies from startIndex onward and returns the
        /// number of elements written.
        /// </summary>
        public extern uint GetMany([System.Runtime.InteropServices.In] uint startIndex, [System.Runtime.InteropServices.Out] [Windows.Foundation.Metadata.LengthIsAttribute(0)] EASendMail.HeaderItem[] items);
        /// <summary>
        /// SpecialName marks get_Size as the accessor of the Size property.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public extern uint get_Size();
        public extern Windows.Foundation.Collections.IVectorView<EASendMail.HeaderItem> GetView();
        public extern void ReplaceAll([System.Runtime.InteropServices.In] EASendMail.HeaderItem[] items);
        public extern Windows.Foundation.Collections.IIterator<EASendMail.HeaderItem> First();
        /// <summary>
        /// The explicit bindable First is for untyped iteration by XAML, and the public First above
        /// returns the typed iterator.
        /// </summary>
        extern Windows.UI.Xaml.Interop.IBindableIterator Windows.UI.Xaml.Interop.IBindableIterable.First();

        /// <summary>
        /// Add1 takes the header as one combined string and Add2 takes the key and value
        /// separately; the two ReplaceHeader overloads split the same way.
        /// </summary>
        [Windows.Foundation.Metadata.OverloadAttribute("Add1")]
        public extern void Add([System.Runtime.InteropServices.In] string keyvalue);
        [Windows.Foundation.Metadata.OverloadAttribute("Add2")]
        public extern void Add([System.Runtime.InteropServices.In] string headerKey, [System.Runtime.InteropServices.In] string headerValue);
        public extern string GetValueOfKey([System.Runtime.InteropServices.In] string headerKey);
        public extern void RemoveKey([System.Runtime.InteropServices.In] string headerKey);
        [Windows.Foundation.Metadata.OverloadAttribute("ReplaceHeader2")]
        public extern void ReplaceHeader([System.Runtime.InteropServices.In] string keyvalue);
        [Windows.Foundation.Metadata.OverloadAttribute("ReplaceHeader3")]
        public extern void ReplaceHeader([System.Runtime.InteropServices.In] string headerKey, [System.Runtime.InteropServices.In] string headerValue);
        /// <summary>
        /// SearchKey returns a signed int, unlike IndexOf, which reports a match through a bool and
        /// an unsigned out index.
        /// </summary>
        public extern int SearchKey([System.Runtime.InteropServices.In] string headerKey);
        [Windows.Foundation.Metadata.OverloadAttribute("ToString1")]
        public sealed override extern string ToString();
        /// <summary>
        /// The ranged ToString takes signed startIndex and endIndex, while the vector members index
        /// with uint.
        /// </summary>
        [Windows.Foundation.Metadata.OverloadAttribute("ToString2")]
        public extern string ToString([System.Runtime.InteropServices.In] int startIndex, [System.Runtime.InteropServices.In] int endIndex);
        /// <summary>
        /// This explicit IStringable.ToString is reached through an IStringable reference,
        /// separately from the public override.
        /// </summary>
        extern string Windows.Foundation.IStringable.ToString();
    }
}
