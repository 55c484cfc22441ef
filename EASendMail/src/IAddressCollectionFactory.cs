/*
 * Declares the activation factory behind the string constructor of AddressCollection. ExclusiveTo
 * ties the factory to that class, and the Guid attribute supplies its interface identifier.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(EASendMail.AddressCollection))]
    [Windows.Foundation.Metadata.GuidAttribute(4053720057u, 6542, 23336, 106, 90, 212, 9,
    150, 51, 205, 43)]
    internal interface IAddressCollectionFactory
    {
        EASendMail.AddressCollection CreateAddressCollection([System.Runtime.InteropServices.In] string p0);
    }
}
