/*
 * Declares an agile collection of MailAddress objects that works as a Windows Runtime vector and
 * can also be built from, extended with and turned back into address text. Every member is extern,
 * so the component that implements the class supplies the bodies, and this declaration fixes only
 * the signatures and metadata that callers bind to. The parameterless constructor is reached
 * through plain activation and the string constructor through IAddressCollectionFactory. The
 * overload attributes give the two public ToString overloads distinct names at the binary
 * interface.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    /// <summary>
    /// ThreadingModel.Both with Agile marshaling lets instances be created and called from any
    /// apartment without a proxy, and DefaultMember names the indexer Item.
    /// </summary>
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(typeof(IAddressCollectionFactory),
    117964807u)]
    [Windows.Foundation.Metadata.ThreadingAttribute(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.MarshalingBehaviorAttribute(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [System.Reflection.DefaultMemberAttribute("Item")]
    public sealed class AddressCollection : Windows.Foundation.Collections.IVector<EASendMail.MailAddress>,
    Windows.Foundation.Collections.IIterable<EASendMail.MailAddress>, Windows.UI.Xaml.Interop.IBindableIterable,
    IAddressCollection, Windows.Foundation.IStringable
    {
        public extern AddressCollection();
        public extern AddressCollection([System.Runtime.InteropServices.In] string addresses);
        public extern Windows.Foundation.Collections.IIterator<EASendMail.MailAddress> First();
        /// <summary>
        /// The explicit IBindableIterable.First serves XAML binding, which iterates without knowing
        /// the element type, while the public First returns the typed iterator.
        /// </summary>
        extern Windows.UI.Xaml.Interop.IBindableIterator Windows.UI.Xaml.Interop.IBindableIterable.First();

        public extern void RemoveAtEnd();
        /// <summary>
        /// A match is reported through the bool result, and index has meaning only when IndexOf
        /// returns true.
        /// </summary>
        public extern bool IndexOf([System.Runtime.InteropServices.In] EASendMail.MailAddress value,
        out uint index);
        public extern void Append([System.Runtime.InteropServices.In] EASendMail.MailAddress value);
        public extern void InsertAt([System.Runtime.InteropServices.In] uint index, [System.Runtime.InteropServices.In] EASendMail.MailAddress value);
        public extern void Clear();
        public extern EASendMail.MailAddress GetAt([System.Runtime.InteropServices.In] uint index);
        public extern void SetAt([System.Runtime.InteropServices.In] uint index, [System.Runtime.InteropServices.In] EASendMail.MailAddress value);
        public extern void RemoveAt([System.Runtime.InteropServices.In] uint index);
        /// <summary>
        /// GetMany copies elements from startIndex into the array the caller supplies and returns
        /// how many it wrote, which is at most the array length.
        /// </summary>
        public extern uint GetMany([System.Runtime.InteropServices.In] uint startIndex, [System.Runtime.InteropServices.Out] [Windows.Foundation.Metadata.LengthIsAttribute(0)] EASendMail.MailAddress[] items);
        /// <summary>
        /// SpecialName marks get_Size as the accessor of a Size property, so projections expose it
        /// as a property rather than as a method.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public extern uint get_Size();
        public extern Windows.Foundation.Collections.IVectorView<EASendMail.MailAddress> GetView();
        public extern void ReplaceAll([System.Runtime.InteropServices.In] EASendMail.MailAddress[] items);
        /// <summary>
        /// Add takes address text, while Append takes one MailAddress object.
        /// </summary>
        public extern void Add([System.Runtime.InteropServices.In] string addresses);
        [Windows.Foundation.Metadata.OverloadAttribute("ToString1")]
        public sealed override extern string ToString();
        [Windows.Foundation.Metadata.OverloadAttribute("ToString2")]
        public extern string ToString([System.Runtime.InteropServices.In] int startIndex, [System.Runtime.InteropServices.In] int endIndex);
        /// <summary>
        /// This explicit IStringable.ToString is a separate slot from the public override, and a
        /// caller holding an IStringable reference reaches this one.
        /// </summary>
        extern string Windows.Foundation.IStringable.ToString();
    }
}
