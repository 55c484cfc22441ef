using System;
using System.Text;
using System.Runtime.InteropServices;

namespace EASendMail
{
    /// <summary>
    /// Represents MIME header
    /// </summary>    
    [Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.Version(117964807u)]
    [Windows.Foundation.Metadata.ActivatableAttribute(typeof(IHeaderItemFactory), 117964807u)]
    [Windows.Foundation.Metadata.StaticAttribute(typeof(IHeaderItemStatic), 117964807u)]
    public sealed class HeaderItem2 : HeaderItemBase
    {
        private string headerKey;
        private string headerValue;
        private bool showAnyway;

        #region constructor function
        /// <summary>
        /// Initializes a new instance of the HeaderItem2 class.
        /// </summary>
        /// <param name="keyvalue">The extra MIME header content, one header one line, see MIME RFC 5322.</param>
        public HeaderItem2([In]String keyvalue)
        {
            headerKey = "";
            headerValue = "";

            // The key and value are split at the first ":", so a value may itself contain colons;
            // for example "X-A: b:c" gives key "X-A" and value "b:c".
            int nIndex = keyvalue.IndexOf(":");
            if (nIndex == -1)
            {
            	throw new ArgumentNullException("HeaderItem", "Invalid header string!");
            }

            // Both assignments run through the property setters, so the key is trimmed and
            // validated and the value is trimmed and folded.
            this.HeaderKey = keyvalue.Substring(0, nIndex);
            this.HeaderValue = keyvalue.Substring(nIndex+1);
        }

        /// <summary>
        /// Initializes a new instance of the HeaderItem2 class.
        /// </summary>
        /// <param name="headerKey">The key name of MIME header.</param>
        /// <param name="headerValue">The value of MIME header.</param>
        public HeaderItem2([In]String headerKey, [In]String headerValue)
        {
            this.headerKey = "";
            this.headerValue = "";

            this.HeaderKey = headerKey;
            this.HeaderValue = headerValue;
        }

        /// <summary>
        /// Initializes a new instance of the HeaderItem2 class.
        /// </summary>
        /// <param name="headerKey">The key name of MIME header.</param>
        /// <param name="headerValue">The value of MIME header.</param>
        /// <param name="showAnyway">Specify if show the header even the header value is empty.</param>
        public HeaderItem2([In]String headerKey, [In]String headerValue, [In]Boolean showAnyway)
        {
            this.headerKey = "";
            this.headerValue = "";

            this.HeaderKey = headerKey;
            this.HeaderValue = headerValue;
            this.ShowAnyway = showAnyway;
        }

        /// <summary>
        /// Create HeaderItem2 instance from string that contains header key and header value.
        /// </summary>
        /// <param name="v">The string that contains header key and header value, separated by the first ":"</param>
        public static HeaderItem2 FromString([In]String v)
        {
            return new HeaderItem2(v);
        }
        #endregion

        #region public property
        /// <summary>
        /// Gets or sets the key name of a MIME header.
        /// </summary>
        public string HeaderKey
        {
            get
            {
                return headerKey;
            }
            set
            {
                // A key must be non-empty after trimming and must not contain CR or LF, so the
                // "Key: Value" line stays a single header line.
                if(value == null)
                    throw new ArgumentNullException("HeaderKey");
                
                if (value.Trim().Length == 0)
                    throw new ArgumentNullException("HeaderKey");

                char[] anychars = { '\r', '\n' };
                if (value.IndexOfAny(anychars) != -1)
                    throw new Exception("HeaderKey can't contain \\r or \\n .");

                headerKey = value.Trim();
            }
        }


        /// <summary>
        /// Gets or sets if the header contains header key name and has no header value or even subvalue. For example, "Content-MD5: ". In SMTP SDK, this header will not be showed normally, but some systems expect this header to be shown even it has no value.
        /// </summary>
        public bool ShowAnyway
        {
            get
            {
                return showAnyway;
            }
            set
            {
                showAnyway = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of a MIME header.
        /// </summary>
        public string HeaderValue
        {
            get
            {
                return headerValue;
            }
            set
            {
                if(value == null)
                    throw new ArgumentNullException("HeaderValue");
                
                /*
                 * Ok, some MTAs don't reformat long header, just reject this format.
                 * so we have to reformat header ourself.
                 */
                char[] trimchs = { ' ', '\t', '\r', '\n' };
                char[] chars = 
                {	
                    (char) 10
                };

                // Leading and trailing spaces, tabs, CR and LF are stripped before folding, so the
                // value never starts or ends with a line break.
                StringBuilder sb = new StringBuilder(value.Trim(trimchs));

                for(int i = 0; i < sb.Length; i++)
                {
                    char b = sb[i];
                    for(int j = 0; j < chars.Length; j++)
                    {
                        char ch = chars[j];
                        if(b == ch)
                        {
                            // Every LF not already followed by a space or tab gets a tab inserted
                            // after it, which turns the next line into a folded continuation line.
                            // For example "a\nb" becomes "a\n\tb".
                            if (((i + 1) < sb.Length) && (sb[i+1] != ' ') && (sb[i+1] != '\t'))
                            {
                                sb.Insert(i+1, '\t');
                                // Skips the inserted tab so it is not examined again in the loop.
                                ++i;
                            }

                            break;
                        }
                    }
                }
                headerValue = sb.ToString();
            }
        }
        #endregion

        #region public function
        /// <summary>
        /// Gets sub-value via specified sub-key.
        /// </summary>
        /// <param name="subKey">sub-key of MIME header</param>
        /// <returns>sub value of the MIME header</returns>
        public string SubValue(string subKey)
        {
            string strRet = "";
            if (subKey != null)
			{
                MailConstants.GetSubValue(headerValue, subKey, ref strRet);
			}
			else
			{
				MailConstants.GetMimeSubValue(headerValue, ref strRet);
			}

            return strRet;
        }

        /// <summary>
        /// Gets string presents the HeaderItem2 instance.
        /// </summary>
        /// <returns>a string presents the HeaderItem2 instance</returns>
        public override string ToString()
        {
            return string.Format("{0}: {1}", HeaderKey, HeaderValue);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public HeaderItem2 Copy()
        {
            // Passes through the setters again; because the value is already trimmed and folded,
            // folding it a second time leaves it unchanged.
            return new HeaderItem2(this.HeaderKey, this.HeaderValue, this.showAnyway);
        }
        #endregion
    }
}
