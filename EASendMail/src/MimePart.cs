using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace EASendMail
{
	/// <summary>
	/// The Mime Part of email. including body text html/text and attachments files
	/// </summary>
	#pragma warning disable 108
	#pragma warning disable 1591

	internal sealed class MimePart : global::EASendMail.IMimePartPtr
	{
        private TransferEncoding headerEncoding;
        internal byte[] rawContent;
        private HeaderCollection2 headers;
        internal MimePartList partList;
        private string charset;
        private bool isBodyText;
        private string name;
        private string cid;
        private byte[] bodyContent;
        private ContentTransferEncoding transferEncoding;
        private string boundary;
        private string reporttype;
        private string source;

		public MimePart()
		{
			headers = new HeaderCollection2();
			partList = new MimePartList();
			charset = MailConstants.GetDefaultCharset();
            isBodyText = true;
            name = "";
            cid = "";
            bodyContent = new byte[0];
            transferEncoding = ContentTransferEncoding.EncodingQuotedPrintable;
            boundary = "";
            reporttype = "";
            source = "";
			SetUpHeaders();
		}

        /// <summary>
        /// Header encoding in Unicode
        /// </summary>
        public TransferEncoding HeaderEncoding
        {
            get
            {
                return this.headerEncoding;
            }
            set
            {
                this.headerEncoding = value;
            }
        }

        /// <summary>
        /// Gets or sets the filename of this MIME part.
        /// </summary>
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Set the report type of the Multipart/Report
        /// </summary>
        public String ReportType
        {
            get
            {
                return this.reporttype;
            }
            set
            {
                this.reporttype = value;
            }
        }

        /// <summary>
        /// Gets or sets the identifier of this MIME part.
        /// </summary>
        public string ContentID
		{
			get 
			{
				return cid;
			}
			set
			{
				cid = value;
			}
		}

		/// <summary>
		/// Gets or sets the boundary of multipart.
		/// </summary>
		public string Boundary
		{
			get
			{
				return boundary;
			}
			set
			{
				if( value == null )
					throw new NullReferenceException();
						
				// Only the Content-Type header is rebuilt here; with no child parts the boundary
				// is stored and the header is left as it was.
				boundary = value;
				string ContentType = "multipart/mixed";

                // ReportType must be set before Boundary, because the report type is read only
                // here. Once it is non-empty, every later pick starts from multipart/report
                // instead of multipart/mixed.
                reporttype = reporttype.Trim();
                if (reporttype.Length > 0)
                {
                    ContentType = "multipart/report;\r\n\treport-type=" + reporttype;
                }

                int i = 0, j = MimeParts.Count;

                // With no child parts there is nothing to choose from, so the existing
                // Content-Type header stays unchanged.
                if(j == 0)
                {
                    return;
                }

				// Children are scanned in order and the first match wins. A signature part gives
				// multipart/signed, and a part with a Content-ID gives multipart/related. A
				// text/plain or text/html body part (an attachment is none) followed later by a
				// matching part gives multipart/alternative.
				for(i = 0; i < j; i++)
				{
					IMimePartPtr part = MimeParts[i];
                    // The comparison is lowercase, so "Text/HTML" and "text/html" match alike. The
                    // loop relies on every child's Headers being a HeaderCollection2.
                    String strContentType = ((HeaderCollection2)part.Headers).GetValueOfKey("Content-Type").ToLower();
					if(strContentType.IndexOf("application/x-pkcs7-signature") != -1)
					{
						ContentType = "multipart/signed;\r\n\tprotocol=\"application/x-pkcs7-signature\";\r\n\tmicalg=SHA1";
						break;
					}
                    else if (((HeaderCollection2)part.Headers).GetValueOfKey("Content-ID").Trim().Length > 0)
                    {
                        ContentType = "multipart/related";
                        break;
                    }
                    else if (strContentType.IndexOf("text/plain") != -1 && part.IsBodyText && (i < j - 1))
                    {
                        for (int k = i + 1; k < j; k++)
                        {
                            IMimePartPtr altpart = MimeParts[k];
                            string strAltType = ((HeaderCollection2)altpart.Headers).GetValueOfKey("Content-Type").ToLower();
                            // An html part counts as an alternative only when its IsBodyText flag
                            // is set. A calendar part counts whatever that flag is.
                            if ((strAltType.IndexOf("text/html") != -1 && altpart.IsBodyText)
                                || strAltType.IndexOf("text/calendar") != -1)
                            {
                                // alternate text and html format
                                ContentType = "multipart/alternative";
                                break;
                            }
                        }
                    }
                    else if (strContentType.IndexOf("text/html") != -1 && part.IsBodyText && (i < j - 1))
                    {
                        for (int k = i + 1; k < j; k++)
                        {
                            IMimePartPtr altpart = MimeParts[k];
                            string strAltType = ((HeaderCollection2)altpart.Headers).GetValueOfKey("Content-Type").ToLower();
                            if (strAltType.IndexOf("text/calendar") != -1)
                            {
                                // alternate text and html calendar format
                                ContentType = "multipart/alternative";
                                break;
                            }
                        }
                            
                    }
                    // An inner break only leaves the k loop. This check is needed to stop the
                    // outer scan, so that a later part with a Content-ID cannot turn the type into
                    // related.
                    if (String.Compare(ContentType, "multipart/alternative", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        break;
                    }
				}

				// For example, ContentType "multipart/mixed" and boundary "b1" give
				// multipart/mixed; then CRLF and tab, then boundary="b1".
				string strBoundary = ContentType + ";" + MailConstants.CRLFTAB + "boundary=\""+ boundary + "\"";
				Headers.ReplaceHeader( new HeaderItem2("Content-Type", strBoundary));
			}
		} 

        /// <summary>
        /// Gets the source of this MIME part.
        /// </summary>
        public string Source
        {
            get
            {
                return source;
            }
        }

		/// <summary>
		/// Gets or sets the Raw body of this MIME part.
		/// </summary>
		public byte[] UnencodeContent
		{
			// Setting the decoded body drops any cached encoded bytes, so EncodedContent
			// re-encodes from this copy next time.
			set
			{
				rawContent = null;

				if( value == null )
					throw new NullReferenceException();

				// The caller's array is copied, so later changes to it do not affect this part.
				bodyContent = new byte[ value.Length ];
				System.Buffer.BlockCopy(value, 0, bodyContent, 0, value.Length);
			}

			get
			{
				// Decoding is lazy. It runs only when no decoded body is held but raw encoded
				// bytes are. It also sets transferEncoding from the header, so re-encoding uses
				// the same scheme.
				if((bodyContent == null || bodyContent.Length == 0) && rawContent != null)
				{
                    string strEncType = Headers.GetValueOfKey("Content-Transfer-Encoding").Trim();
                    // Only the start of the header value is compared, case-insensitively. For
                    // example, "BASE64" or "base64; x" both count as base64.
                    if (String.Compare(strEncType, 0, "base64", 0, "base64".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        transferEncoding = ContentTransferEncoding.EncodingBase64;
                        byte[] outbuf = null;
                        // The first call returns the needed size of the output; the second call
                        // fills the buffer of that size.
                        outbuf = new byte[MailConstants.DecodeBase64(rawContent, ref outbuf)];
                        MailConstants.DecodeBase64(rawContent, ref outbuf);
                        bodyContent = outbuf;
                    }
                    else if (String.Compare(strEncType, 0, "quoted-printable", 0, "quoted-printable".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        transferEncoding = ContentTransferEncoding.EncodingQuotedPrintable;
						byte[] outbuf = null;
						outbuf = new byte[MailConstants.DecodeQuotedPrintable(rawContent, ref outbuf)];
						MailConstants.DecodeQuotedPrintable(rawContent, ref outbuf);
						bodyContent = outbuf; 
					}
                    else if (String.Compare(strEncType, 0, "7bit", 0, "7bit".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        transferEncoding = ContentTransferEncoding.Encoding7bit;
                        bodyContent = rawContent;
                    }
                    else
                    {
                        // non standard mime part
                        transferEncoding = ContentTransferEncoding.Encoding8bit;
                        bodyContent = rawContent;
                    }

					// The raw bytes are cleared after decoding, so EncodedContent builds a fresh
					// encoding from bodyContent.
					this.rawContent = null;
				}

				return bodyContent;
			}
		}

        /// <summary>
        /// Gets the length of the encoded content of this MIME part.
        /// </summary>
        public int EncodedLength
        {
            get
            {
                return EncodedContent.Length;
            }
        }

        /// <summary>
        /// Save current part to disk file
        /// </summary>
        /// <param name="fileName">Destination file</param>
        /// <param name="bOverwrite">Overwrite if file exists</param>
        public Windows.Foundation.IAsyncAction SaveAsAsync(string fileName, bool bOverwrite)
        {
            return System.Runtime.InteropServices.WindowsRuntime.AsyncInfo.Run(token => SaveAsInternal(fileName, bOverwrite));
        }

        private async System.Threading.Tasks.Task SaveAsInternal(string fileName, bool bOverwrite)
        {
            // The path must hold a separator. With none, pos is -1 and Substring(0, -1) throws.
            int pos = fileName.LastIndexOfAny(@"\/".ToCharArray());
            string folderPath = fileName.Substring(0, pos);
            string itemName = fileName.Substring(pos + 1);
            var folder = await Windows.Storage.StorageFolder.GetFolderFromPathAsync(folderPath);
            // With bOverwrite false, an existing file makes CreateFileAsync fail rather than being
            // replaced.
            var item = await folder.CreateFileAsync(itemName, bOverwrite ? Windows.Storage.CreationCollisionOption.ReplaceExisting : Windows.Storage.CreationCollisionOption.FailIfExists);
            using (var stream = await item.OpenStreamForWriteAsync())
            {
                // The decoded body is written, not the encoded transfer form.
                byte[] body = this.UnencodeContent;
                stream.Write(body, 0, body.Length);
            }
        }

        /// <summary>
        /// Gets the encoded body of this MIME part.
        /// </summary>
        public byte[] EncodedContent
        {
            get
            {
                // Cached encoded bytes are returned as they are. These are either bytes read from
                // a parsed message or an earlier encoding result.
                if (rawContent != null)
                {
                    return rawContent;
                }

                // GetEncoding throws for an unknown charset name; the Charset setter checks this
                // ahead of time.
                System.Text.Encoding encFormat = System.Text.Encoding.GetEncoding(charset);

                if (rawContent == null)
                {
                    string strBody = "";

                    switch (this.TransferEncoding)
                    {
                        case ContentTransferEncoding.Encoding7bit:
                            // 7bit and 8bit both turn the bytes into text with the part's charset
                            // and re-wrap the lines with CRLF and tab.
                            strBody = MailConstants.BeautifyContent(
                                encFormat.GetString(bodyContent, 0, bodyContent.Length),
                                MailConstants.CRLF,
                                MailConstants.TAB);
                            break;
                        case ContentTransferEncoding.EncodingQuotedPrintable:
                            strBody = MailConstants.QuotedEncode(bodyContent, MailConstants.CRLF, MailConstants.TAB, BodyEncodingType.EncodingText);
                            break;
                        case ContentTransferEncoding.Encoding8bit:
                            strBody = MailConstants.BeautifyContent(
                                encFormat.GetString(bodyContent, 0, bodyContent.Length),
                                MailConstants.CRLF,
                                MailConstants.TAB);
                            break;
                        case ContentTransferEncoding.Encoding8bitNoWrap:
                            // Encoding8bitNoWrap uses the decoded array itself as the encoded
                            // form, with no copy or wrapping.
                            this.rawContent = bodyContent;
                            return this.rawContent;
                    }

                    // Base64 has no case in the switch above, so strBody stays empty and this
                    // branch builds the bytes straight from bodyContent.
                    if (this.TransferEncoding == ContentTransferEncoding.EncodingBase64)
                    {
                        this.rawContent = MailConstants.Base64Encode(bodyContent, MailConstants.CRLF, MailConstants.TAB);
                    }
                    else
                    {
                        this.rawContent = encFormat.GetBytes(strBody);
                    }
                }

                return this.rawContent;
            }
        }

        /// <summary>
        /// Indicates whether this MIME part is the body text of this message
        /// </summary>
        public bool IsBodyText
        {
            get
            {
                return isBodyText;
            }
            set
            {
                isBodyText = value;
            }
        }

        /// <summary>
        /// Gets or sets the Transfer encoding methods on this MIME part.
        /// </summary>
        public ContentTransferEncoding TransferEncoding
        {
            get
            {
                return transferEncoding;
            }
            set
            {
                // For a part with child parts, the old header is removed first, so ReplaceHeader
                // adds a new one rather than updating the old one in place.
                int count = MimeParts.Count;
                
                if (count > 0)
                {
                    Headers.RemoveKey("Content-Transfer-Encoding");
                }

                string strEncoding = MailConstants.MapTransferEncoding(value);
                // The header and the field are kept in step. An encoding already cached is dropped
                // when there is a decoded body to encode again; raw bytes read from a message that
                // are not decoded yet are kept.
                Headers.ReplaceHeader(new HeaderItem2("Content-Transfer-Encoding", strEncoding));
                this.transferEncoding = value;
                if (bodyContent.Length > 0)
                    this.rawContent = null;
            }
        }

        /// <summary>
        /// Gets or sets the charset to use when encoding the body of this MIME part.
        /// </summary>
        public string Charset
        {
            get
            {
                return charset;
            }
            set
            {
                if( value == null )
                    throw new ArgumentNullException("Charset");

                // This call is made only for its exception: an unknown charset name is rejected
                // here, before it can fail later during encoding.
                System.Text.Encoding.GetEncoding  (value);

                // The name is stored in lowercase, so Charset may not read back exactly as it was
                // set.
                charset = value.ToLower();
            }
        }

		/// <summary>
		/// Empty placeholder headers fix the order of the Content headers. Later ReplaceHeader
		/// calls fill these entries in place.
		/// </summary>
		private void SetUpHeaders()
		{
            HeaderItem2 headerItem = new HeaderItem2("Content-Type", "");
			this.Headers.Add( headerItem );

            headerItem = new HeaderItem2("Content-Transfer-Encoding", "");
            this.Headers.Add(headerItem);
			headerItem = new HeaderItem2("Content-Disposition", "");
			this.Headers.Add( headerItem );

			headerItem = new HeaderItem2("Content-ID", "");
			this.Headers.Add( headerItem );

			headerItem = new HeaderItem2("Content-Location", "");
			this.Headers.Add( headerItem );
		}
        
		public HeaderCollection2 Headers
		{
			get
			{
				return headers;
			}
		}

		public MimePartList MimeParts
		{
			get
			{
				return partList;
			}
		}
    }

    /// <summary>
    /// List of Mime Parts
    /// </summary>
    public sealed class MimePartList : IList<IMimePartPtr>, IPartContainer
    {
        private List<IMimePartPtr> m_List;

        /// <summary>
        /// Mime part list
        /// </summary>
        public MimePartList()
        {
            m_List = new List<IMimePartPtr>();
        }

        #region IEnumerable Members

        /// <summary>
        /// Return a enumerator object of current MimeParts list
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IMimePartPtr> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        /// <summary>
        /// Return a enumerator object of current MimeParts list
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollectionPtr Members

        /// <summary>
        /// Gets value that indicates whether is readonly
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region others

        /// <summary>
        /// Gets the number of elements actually contained in the MimePart list
        /// </summary>
        public int Count
        {
            get
            {
                return (int)m_List.Count;
            }
        }

        /// <summary>
        /// Generic method for adding a element to MimePart list
        /// </summary>
        /// <param name="part"></param>
        public void Add(IMimePartPtr part)
        {
            m_List.Add(part);
        }

        /// <summary>
        /// Generic method for inserting a element to MimePart list at a specific position
        /// </summary>
        /// <param name="index">specific position</param>
        /// <param name="part"></param>
        public void Insert(int index, IMimePartPtr part)
        {
            m_List.Insert(index, part);
        }

        /// <summary>
        /// Generic method for removing a element
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public bool Remove(IMimePartPtr part)
        {
            return m_List.Remove(part);
        }

        /// <summary>
        /// Generic method for removing a element at a specific position
        /// </summary>
        /// <param name="index">specific position</param>
        public void RemoveAt(int index)
        {
            m_List.RemoveAt(index);
        }

        /// <summary>
        /// Generic method for clearing the whole MimePart list
        /// </summary>
        public void Clear()
        {
            m_List.Clear();
        }

        /// <summary>
        /// Return a boolean value indicating wether current element is contained in this list
        /// </summary>
        /// <param name="part">MimePart element to determine</param>
        /// <returns></returns>
        public bool Contains(IMimePartPtr part)
        {
            return m_List.Contains(part);
        }

        /// <summary>
        /// Copy current element to specific collection 
        /// </summary>
        /// <param name="parts">the destination collection</param>
        /// <param name="index">specific position</param>
        public void CopyTo(IMimePartPtr[] parts, int index)
        {
            m_List.CopyTo(parts, index);
        }

        /// <summary>
        /// Return the index of the first occurrence of specific MimePart within this list 
        /// </summary>
        /// <param name="item">MimePart object</param>
        /// <returns></returns>
        public int IndexOf(IMimePartPtr item)
        {
            return m_List.IndexOf(item);
        }

        /// <summary>
        /// Gets or sets a element at a specific position within this list
        /// </summary>
        /// <param name="index">specific position</param>
        /// <returns></returns>
        public IMimePartPtr this[int index]
        {
            get
            {
                return (IMimePartPtr)m_List[index];
            }

            set
            {
                m_List[index] = value;
            }
        }

        /// <summary>
        /// Return index of mime part by source
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public int ExistSource(string source)
        {
            int count = m_List.Count;
            // An empty source never matches, even when a part also has an empty Source. A null
            // source throws here.
            if (source.Length == 0)
            {
                return -1;
            }

            for (int i = 0; i < count; i++)
            {
                IMimePartPtr item = (IMimePartPtr)m_List[i];
                // Case-insensitive; returns the first match, or -1 if none.
                if (String.Compare(source, item.Source, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Return index of mime part by file name
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>position</returns>
        public int ExistAttachment(string fileName)
        {
            int count = m_List.Count;

            for (int i = 0; i < count; i++)
            {
                IMimePartPtr item = (IMimePartPtr)m_List[i];
                // Case-insensitive. Unlike ExistSource, an empty fileName matches the first part
                // with an empty Name.
                if (String.Compare(fileName, item.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    return i;
            }

            return -1;
        }

        #endregion
    }
}
