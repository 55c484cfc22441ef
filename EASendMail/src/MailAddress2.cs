namespace EASendMail
{
    using System;
    using System.Runtime.InteropServices;

    [Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.Version(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(typeof(IMailAddressFactory), 117964807u), Windows.Foundation.Metadata.StaticAttribute(typeof(IMailAddressStatic), 117964807u)]
    public sealed class MailAddress2 : IMailAddress
    {
        private string m_DisplayName = "";
        private string m_Address = "";
        private ActivatableClass m_Certificate = new ActivatableClass();
        private object tag = null;
        private static readonly char[] AddressCharsRequiringQuoting = "()<>[]:;@\\,.".ToCharArray();
        private static readonly char[] WhiteSpaceChars = new char[] { '<', '>', '\'', '"', ' ', '\t', '\r', '\n' };
        private static readonly char[] WhiteSpaceChars2 = new char[] { '<', '>', ' ', '\t', '\r', '\n' };
        private string m_Additional = "";

        public MailAddress2([In] string nameAddress)
        {
            string strAddress = "";
            string strName = "";
            // LastIndexOf is used so that a "<" inside the display name does not split the string;
            // for example "a<b <x@y>" gives name "a<b" and address "x@y>", and the Address setter
            // then trims the trailing ">".
            int nPos = nameAddress.LastIndexOf("<");

            if (nPos == -1)
            {
                strAddress = nameAddress;
            }
            else
            {
                // string is name <address@domain>, remove <> tags
                strAddress = nameAddress.Substring(nPos + 1);
                strName = nameAddress.Substring(0, nPos);
            }
            // Name is assigned before Address; both setters reject null and trim, so a bare "x@y"
            // gives an empty name.
            this.Name = strName;
            this.Address = strAddress;
        }

        public MailAddress2([In] string name, [In] string address)
        {
            this.Name = name;
            this.Address = address;
        }

        internal object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public static MailAddress2 FromString([In] string nameAddress)
        {
            return new MailAddress2(nameAddress);
        }

        /// <summary>
        /// Gets an address domain from internal email address object.
        /// </summary>
        public string GetAddressDomain()
        {
            string strDomain = "";
            // Text after the last "@" is the domain; an address with no "@" gives an empty string.
            int nPos = m_Address.LastIndexOf("@");
            if (nPos != -1)
            {
                strDomain = m_Address.Substring(nPos + 1);
            }
            return strDomain;
        }

        /// <summary>
        ///  Gets or sets an additional email instance information.
        /// </summary>
        public string Additional
        {
            get
            {
                return m_Additional;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Additional");
                }
                else
                {
                    m_Additional = value.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the display name associated with this email instance.
        /// </summary>
        public string Name
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Name");
                }
                else
                {
                    // Angle brackets, quotes and whitespace are trimmed from both ends, so
                    // "\"Bob\" " is stored as Bob and can be re-quoted later on output.
                    m_DisplayName = value.Trim(WhiteSpaceChars);
                }
            }
        }

        /// <summary>
        ///  Gets or sets the email address associated with this email instance.
        /// </summary>
        public string Address
        {
            get
            {
                return m_Address;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Address");
                }
                else
                {
                    // Only brackets and whitespace are trimmed here, not quotes, before
                    // AddressHelper.ConvertAddress runs.
                    m_Address = AddressHelper.ToAsciiAddress(value.Trim(WhiteSpaceChars2));
                }
            }
        }

        public string UnicodeAddress
        {
            get
            {
                return AddressHelper.ToUnicodeAddress(m_Address);
            }
        }

        /// <summary>
        /// Gets or sets the certificate instance associated with this email.
        /// </summary>
        public ActivatableClass Certificate
        {
            get
            {
                return m_Certificate;
            }
            set
            {
                m_Certificate = value;
            }
        }

        public MailAddress2 Copy()
        {
            MailAddress2 add = new MailAddress2(m_DisplayName, m_Address);
            // Certificate and Tag references are shared with the copy rather than duplicated.
            add.Certificate = m_Certificate;
            add.Additional = this.Additional;
            add.Tag = this.Tag;
            return add;
        }

        /// <summary>
        /// Returns the SMTP command RCPT TO for the mail address contained in email instance.
        /// </summary>
        /// <returns> The RCPT TO sent to the SMTP server.</returns>
        public string ToRcptToString()
        {
            // When Additional is empty no trailing parameters are written; otherwise it follows
            // the closing bracket after a single space.
            if (m_Additional.Length == 0)
                return string.Format("RCPT TO:<{0}>\r\n", this.m_Address);
            return string.Format("RCPT TO:<{0}> {1}\r\n", this.m_Address, this.m_Additional);
        }

        /// <summary>
        /// Return the email address information as a string that is suitable for sending to a SMTP mail server.
        /// </summary>
        public override string ToString()
        {
            // With no display name the address is written in angle brackets alone, for example
            // "<x@y>".
            if (m_DisplayName.Length != 0)
            {
                return string.Format("{0} <{1}>", GetDisplayNameString(m_DisplayName), this.m_Address);
            }
            else
            {
                return string.Format("<{0}>", this.m_Address);
            }
        }

        private static string GetDisplayNameString(string value)
        {
            if (value.Length == 0)
            {
                return value;
            }

            // Quotes are added only when the name contains one of AddressCharsRequiringQuoting;
            // for example "Smith, J" becomes "\"Smith, J\"".
            if (value.IndexOfAny(AddressCharsRequiringQuoting) == -1)
            {
                return value;
            }

            return string.Format("\"{0}\"", value);
        }

        /// <summary>
        /// Return the email address information as a encoded string that is suitable for sending to a SMTP mail server.
        /// </summary>
        /// <param name="encodingType">The encoding used for the display name.</param>
        /// <param name="charset">The charset used for the display name.</param>
        public string ToEncodedString(TransferEncoding encodingType, string charset)
        {
            if (m_DisplayName.Length != 0)
            {
                // The name is encoded first and then checked for quoting, so the quoting decision
                // applies to the encoded text.
                return string.Format("{0} <{1}>", GetDisplayNameString(MailConstants.getEncodedHeaderValue(m_DisplayName, charset, encodingType)), this.m_Address);
            }
            else
            {
                return string.Format("<{0}>", this.m_Address);
            }
        }
    }
}
