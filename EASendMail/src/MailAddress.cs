/*
 * Declares an agile mail address that is created from an address alone, from a name and an
 * address, or through the static FromString. Only the factory attribute is present, so there is no
 * parameterless constructor. The two constructors map to the CreateMailAddress overloads, and
 * FromString maps to IMailAddressStatic.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(typeof(IMailAddressFactory),
    117964807u)]
    [Windows.Foundation.Metadata.StaticAttribute(typeof(IMailAddressStatic), 117964807u)]
    [Windows.Foundation.Metadata.ThreadingAttribute(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.MarshalingBehaviorAttribute(Windows.Foundation.Metadata.MarshalingType.Agile)]
    public sealed class MailAddress : IMailAddress, Windows.Foundation.IStringable
    {
        public extern MailAddress([System.Runtime.InteropServices.In] string address);
        public extern MailAddress([System.Runtime.InteropServices.In] string name, [System.Runtime.InteropServices.In] string address);

        public static extern EASendMail.MailAddress FromString([System.Runtime.InteropServices.In] string v);

        public extern string GetAddressDomain();

        /// <summary>
        /// ToRcptToString and the public ToString are separate string-returning members, and the
        /// explicit IStringable.ToString is a third slot reached through an IStringable reference.
        /// </summary>
        public extern string ToRcptToString();
        public sealed override extern string ToString();
        extern string Windows.Foundation.IStringable.ToString();
    }
}
