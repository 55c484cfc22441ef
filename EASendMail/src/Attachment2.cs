/*
 * Represents one MIME attachment for a Windows Runtime mail component, keeping its raw bytes, a
 * header collection and any nested parts. Content comes in from a package or file path, an http(s)
 * URL or a byte array, and the Name setter turns the source path into Content-Type and
 * Content-Disposition headers. EncodedContent lazily encodes the raw bytes by the chosen transfer
 * encoding and caches the result in encodedBytes; every change to the content clears that cache.
 * UnencodeContent runs the other way, decoding bytes held only in encoded form by the
 * Content-Transfer-Encoding header. Boundary picks the multipart subtype from the nested parts,
 * and SaveAsAsync writes the decoded bytes to disk.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.IO;
using System.Net;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;
using System.Threading.Tasks;
using Windows.Foundation.Metadata;

namespace EASendMail
{
    /// <summary>
    /// Sealed, activatable Windows Runtime class; the agile marshaling and both-threading
    /// attributes let callers use an instance from any thread without a proxy.
    /// </summary>
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [global::Windows.Foundation.Metadata.ActivatableAttribute(117964807u)]
    public sealed class Attachment2 : IMimePartPtr, IAttachmentOperations
    {
        /// <summary>
        /// Set by the load methods to the resolved path or URL and exposed read-only through Path.
        /// </summary>
        private string m_strPath;

        private bool m_isLoaded;

        /// <summary>
        /// Header collection owned by this part; the constructor seeds it, and the setters of Name,
        /// ContentID, TransferEncoding and Boundary rewrite entries in it.
        /// </summary>
        private HeaderCollection2 m_headers;

        /// <summary>
        /// Nested parts; Boundary reads their Content-Type and Content-ID headers to choose the
        /// multipart subtype.
        /// </summary>
        internal MimePartList mimeParts;

        private string m_Charset;

        private bool m_isBodytext;

        private string m_name;

        private string m_ContentID;

        /// <summary>
        /// Raw, unencoded content, never null after construction unless replaced; an empty array
        /// together with a non-null encodedBytes means the content is held only in encoded form.
        /// </summary>
        private byte[] m_DecodeBytes;

        private ContentTransferEncoding m_TransEncoding;

        private TransferEncoding m_headerEncoding;

        private string m_boundary;
        private string m_report_type;
        private string m_strSaveAsPath;
        /// <summary>
        /// Cached output of EncodedContent, or content supplied already encoded that
        /// UnencodeContent decodes; null means the cache must be rebuilt.
        /// </summary>
        internal byte[] encodedBytes;

        public Attachment2()
        {
            m_strPath = "";
            m_headers = new HeaderCollection2();
            mimeParts = new MimePartList();

            m_Charset = MailConstants.GetDefaultCharset();
            m_name = "";
            m_ContentID = "";
            m_DecodeBytes = new byte[0];
            m_TransEncoding = ContentTransferEncoding.EncodingBase64;
            m_boundary = "";
            m_report_type = "";
            m_strSaveAsPath = "";

            // Seeds five empty placeholder headers before any setter runs, so later ReplaceHeader
            // calls find an existing entry for each of them.
            AddDefaultHeaders();

            // AddDefaultHeaders left Content-Transfer-Encoding empty; this sets it to match the
            // base64 default.
            m_TransEncoding = ContentTransferEncoding.EncodingBase64;
            Headers.ReplaceHeader(new HeaderItem2("Content-Transfer-Encoding", "base64"));
        }


        public TransferEncoding HeaderEncoding
        {
            get { return m_headerEncoding; }
            set { m_headerEncoding = value; }
        }

        /// <summary>
        /// Keeps the enum value and the Content-Transfer-Encoding header in step; 8bit-no-wrap
        /// leaves the header empty rather than removing it.
        /// </summary>
        public ContentTransferEncoding TransferEncoding
        {
            set
            {
                switch (value)
                {
                    case ContentTransferEncoding.EncodingQuotedPrintable:
                        m_TransEncoding = ContentTransferEncoding.EncodingQuotedPrintable;
                        Headers.ReplaceHeader(new HeaderItem2("Content-Transfer-Encoding", "quoted-printable"));
                        break;
                    case ContentTransferEncoding.EncodingBase64:
                    default:
                        m_TransEncoding = ContentTransferEncoding.EncodingBase64;
                        Headers.ReplaceHeader(new HeaderItem2("Content-Transfer-Encoding", "base64"));
                        break;
                    case ContentTransferEncoding.Encoding8bitNoWrap:
                        m_TransEncoding = ContentTransferEncoding.Encoding8bitNoWrap;
                        Headers.ReplaceHeader("Content-Transfer-Encoding", "");
                        break;
                }

                // The cache is kept when there are no raw bytes, because then encodedBytes may be
                // the only copy of the content, still waiting for UnencodeContent to decode it;
                // dropping it would lose that content.
                if (m_DecodeBytes == null)
                    return;

                if (m_DecodeBytes.Length == 0)
                    return;

                encodedBytes = null;
            }
            get
            {
                return m_TransEncoding;
            }
        }

        /// <summary>
        /// Computed once and cached; the lookup runs again only while the cached name is still
        /// empty.
        /// </summary>
        public string Name
        {
            get
            {
                if (m_name.Length == 0)
                {
                    // Lookup order is the Content-Disposition filename, then the Content-Type
                    // name, then the whole Content-Location value; the first non-empty one wins.
                    int iIndex = Headers.SearchKey("Content-Disposition");
                    if (iIndex != -1)
                    {
                        HeaderItem2 ht = Headers[iIndex];
                        m_name = ht.SubValue("filename");
                    }

                    if (m_name.Length <= 0)
                    {
                        iIndex = Headers.SearchKey("Content-Type");
                        if (iIndex != -1)
                        {
                            HeaderItem2 ht = Headers[iIndex];
                            m_name = ht.SubValue("name");
                        }
                    }
                    if (m_name.Length <= 0)
                    {
                        iIndex = Headers.SearchKey("Content-Location");
                        if (iIndex != -1)
                        {
                            HeaderItem2 ht = Headers[iIndex];
                            m_name = ht.SubValue(null);
                        }
                    }

                    if (m_name.Length > 0)
                    {
                        // Decodes any encoded-word form by the current Charset and then keeps only
                        // the part after the last forward or back slash.
                        m_name = MailConstants.DecodeHeader((ByteCursor)m_name, Charset);

                        int last_slash_pos = m_name.LastIndexOfAny("/\\".ToCharArray());
                        if (last_slash_pos != -1)
                            m_name = m_name.Substring(last_slash_pos + 1);
                    }

                    m_name = m_name.Trim(" \t\r\n".ToCharArray());

                    // Each loop pass replaces every occurrence of the first forbidden character
                    // found, so "a:b?c:d" becomes "a_b?c_d" and then "a_b_c_d".
                    int i = 0;
                    while ((i = m_name.IndexOfAny(":<>?*|\\/\"".ToCharArray())) != -1)
                        m_name = m_name.Replace(m_name[i], '_');
                }

                return m_name;
            }
            set
            {
                // Throws NullReferenceException, not ArgumentNullException, for a null name.
                if (value == null)
                    throw new System.NullReferenceException();

                char[] split = new char[] { '\\', '/' };

                int pos = value.LastIndexOfAny(split);
                if (pos == -1)
                    m_name = value.Trim();
                else
                    m_name = value.Substring(pos + 1).Trim();

                string strType = MailConstants.GetMimeType(m_name);

                // The same encoded name is used for both the Content-Type name parameter and the
                // Content-Disposition filename parameter.
                string strInfo = MailConstants.getEncodedHeaderValue(m_name, Charset, m_headerEncoding);

                string strContentType = String.Format("{0};{1}name=\"{2}\"", strType, MailConstants.CRLFTAB, strInfo);

                string strContentDisposition = String.Format("{0};{1}filename=\"{2}\"", "attachment", MailConstants.CRLFTAB, strInfo);

                Headers.ReplaceHeader(new HeaderItem2("Content-Type", strContentType));
                // When a Content-ID is already set, the part is inline and its "inline"
                // disposition is left alone rather than turned back into "attachment".
                if (Headers.GetValueOfKey("Content-ID").Length == 0)
                {
                    Headers.ReplaceHeader(new HeaderItem2("Content-Disposition", strContentDisposition));
                }
            }
        }

        public string Path
        {
            get
            {
                return m_strPath;
            }
        }

        public string ContentID
        {
            get
            {
                return m_ContentID;
            }
            set
            {
                if (value == null)
                    throw new System.NullReferenceException();

                // An empty ID is ignored and leaves the existing headers and the cached ContentID
                // unchanged.
                if (value.Length == 0)
                    return;

                // Wraps the ID in angle brackets for the header, so "img1" becomes "<img1>", while
                // the property keeps returning the bare value.
                string strContentID = String.Format("<{0}>", value);

                Headers.ReplaceHeader(new HeaderItem2("Content-ID", strContentID));
                Headers.RemoveKey("Content-Disposition");

                // Marks the part inline, which is how a Content-ID part is referenced from HTML; a
                // later Name assignment will then leave this disposition in place.
                Headers.ReplaceHeader(new HeaderItem2("Content-Disposition", "inline"));

                m_ContentID = value;
            }
        }

        /// <summary>
        /// Reading EncodedContent only for its side effect fills the encodedBytes cache before its
        /// length is read.
        /// </summary>
        public int EncodedLength
        {
            get
            {
                if (encodedBytes == null)
                    EncodedContent.ToString();

                return encodedBytes.Length;
            }
        }

        /// <summary>
        /// Returns the cache when present; otherwise it encodes m_DecodeBytes and stores the
        /// result. Bytes produced by quoted-printable encoding come from the charset's encoding of
        /// the encoded text.
        /// </summary>
        public byte[] EncodedContent
        {
            get
            {
                if (encodedBytes != null)
                    return encodedBytes;

                Encoding encoding = Encoding.GetEncoding(m_Charset);
                string strSource = "";

                switch (TransferEncoding)
                {
                    case ContentTransferEncoding.EncodingQuotedPrintable:
                        strSource = MailConstants.QuotedEncode(m_DecodeBytes, MailConstants.CRLF, MailConstants.CRLF, BodyEncodingType.EncodingText);
                        break;
                    case ContentTransferEncoding.EncodingBase64:
                        break;
                    case ContentTransferEncoding.Encoding8bitNoWrap:
                        // 8bit-no-wrap uses the raw array itself, not a copy, as the encoded
                        // content.
                        encodedBytes = m_DecodeBytes;
                        return encodedBytes;
                    default:
                        // Any other value, such as 7bit or 8bit set by UnencodeContent, is
                        // switched to base64, which also rewrites the header before the bytes are
                        // encoded.
                        TransferEncoding = ContentTransferEncoding.EncodingBase64;
                        break;
                }

                if (TransferEncoding == ContentTransferEncoding.EncodingBase64)
                    encodedBytes = MailConstants.Base64Encode(m_DecodeBytes, MailConstants.CRLF, MailConstants.CRLF);
                else
                    encodedBytes = encoding.GetBytes(strSource);

                return encodedBytes;
            }
        }

        /// <summary>
        /// Produces headers, a blank line, then the encoded body read as UTF-8 text; for base64 and
        /// quoted-printable that body is ASCII.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append(Headers.ToString());
            strBuilder.Append(MailConstants.CRLF);
            strBuilder.Append(Encoding.UTF8.GetString(EncodedContent, 0, EncodedContent.Length));

            return strBuilder.ToString();
        }

        #region LoadFile

        public IAsyncAction LoadAsync(string fileName)
        {
            // Wraps the Task-based loader as an IAsyncAction so it can cross the Windows Runtime
            // boundary.
            return LoadCoreAsync(fileName).AsAsyncAction();
        }

        private async Task LoadCoreAsync(string fileName)
        {
            encodedBytes = null;

            // A name starting with "http" in any case, which includes https, is downloaded instead
            // of read from storage.
            if (String.Compare(fileName, 0, "http", 0, 4, StringComparison.OrdinalIgnoreCase) == 0)
            {
                await LoadWebContentAsync(fileName).ConfigureAwait(continueOnCapturedContext:false);
                m_strSaveAsPath = fileName;
                return;
            }

            if (fileName.IndexOf(":") == -1 && fileName.Length > 0)
            {
                if (fileName[0] == '/')
                {
                    fileName = "ms-appx://" + fileName;
                }
                else
                {
                    fileName = "ms-appx:///" + fileName;
                }
            }

            m_isLoaded = false;

            // Names starting with "ms-" are app URIs, which need forward slashes; anything else is
            // a file system path, which gets backslashes.
            bool bInstalled = String.Compare(fileName, 0, "ms-", 0, 3, StringComparison.OrdinalIgnoreCase) == 0;

            StorageFile storageFile = null;

            if (bInstalled)
            {
                fileName = fileName.Replace('\\', '/');
                storageFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri(fileName)).AsTask().ConfigureAwait(continueOnCapturedContext:false);
            }
            else
            {
                fileName = fileName.Replace('/', '\\');
                storageFile = await StorageFile.GetFileFromPathAsync(fileName).AsTask().ConfigureAwait(continueOnCapturedContext: false);
            }

            var inputStream = await FileIO.ReadBufferAsync(storageFile).AsTask().ConfigureAwait(continueOnCapturedContext: false);

            DataReader dr = DataReader.FromBuffer(inputStream);

            m_DecodeBytes = new byte[inputStream.Length];
            dr.ReadBytes(m_DecodeBytes);
            dr.Dispose();

            m_isLoaded = true;

            // Name must be set after the bytes are loaded; its setter strips the directory from
            // the full URI or path and rewrites the Content-Type and Content-Disposition headers.
            Name = fileName;
            m_strPath = fileName;
            m_strSaveAsPath = fileName;
        }

        /// <summary>
        /// Reads the whole response into m_DecodeBytes; Source is set by the caller after this
        /// returns, not here.
        /// </summary>
        private async Task LoadWebContentAsync(string fileName)
        {
            m_isLoaded = false;
            WebRequest webRequest = WebRequest.Create(fileName);
            using (WebResponse webResponse = await webRequest.GetResponseAsync().ConfigureAwait(continueOnCapturedContext:false))
            {
                Stream srmReader = webResponse.GetResponseStream();

                m_DecodeBytes = await ReadStreamAsync(srmReader, 0).ConfigureAwait(continueOnCapturedContext: false);
                encodedBytes = null;

                srmReader.Dispose();
            }

            // The URL goes through the Name setter, so the attachment name becomes the text after
            // the last slash, including any query string.
            Name = fileName;
            m_strPath = fileName;
        }

        /// <summary>
        /// Copies the caller's array, so later changes to it do not affect the attachment; fileName
        /// only supplies the name, type and path.
        /// </summary>
        public void Load(string fileName, [global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArray()] byte[] content)
        {
            encodedBytes = null;
            m_isLoaded = false;
            m_DecodeBytes = new byte[content.Length];
            System.Buffer.BlockCopy(content, 0, m_DecodeBytes, 0, content.Length);
            m_isLoaded = true;

            Name = fileName;
            m_strPath = fileName;
            m_strSaveAsPath = fileName;
        }

        /// <summary>
        /// Reads a stream to its end into a right-sized array. Each read asks for 8192 bytes at the
        /// current end, and the buffer grows whenever fewer than 8192 free bytes would remain.
        /// </summary>
        internal static async Task<byte[]> ReadStreamAsync(Stream inputStream, int buffersize)
        {
            int readbuffersize = 1024 * 8;

            // With buffersize 0 the start is 16384 + 8192 = 24576 bytes; after two full reads
            // buflen is 16384, the check 24576 <= 8192 + 16384 holds, and the buffer grows to
            // 24576 * 2 + 8192 = 57344.
            if (buffersize <= 0)
                buffersize = readbuffersize * 2;

            int bufsize = buffersize + readbuffersize;
            byte[] internalBuff = new byte[bufsize + 1];

            int nRead = 0;
            int buflen = 0;
            while ((nRead = await inputStream.ReadAsync(internalBuff, buflen, readbuffersize)) > 0)
            {
                buflen += nRead;

                if (bufsize <= readbuffersize + buflen)
                {
                    // Below 1 MiB the buffer doubles plus 8192; from there on it grows by a fixed
                    // 1 MiB + 8192 to limit memory overshoot.
                    if (bufsize < 1048576)
                        bufsize = bufsize * 2 + readbuffersize;
                    else
                        bufsize = bufsize + 1048576 + readbuffersize;

                    byte[] pNewBuffer = new byte[bufsize];
                    System.Buffer.BlockCopy(internalBuff, 0, pNewBuffer, 0, buflen);
                    internalBuff = pNewBuffer;
                }
            }

            // Trims to the bytes actually read; an empty stream yields a zero-length array.
            byte[] pCompleteBuffer = new byte[buflen];
            System.Buffer.BlockCopy(internalBuff, 0, pCompleteBuffer, 0, buflen);
            return pCompleteBuffer;
        }
        #endregion

        public bool IsBodyText
        {
            get { return false; }
            set { m_isBodytext = value; }
        }

        public string Charset
        {
            get { return m_Charset; }
            set
            {
                // Encoding.GetEncoding is called only to validate the name; it throws for an
                // unknown charset, so an invalid value never reaches m_Charset.
                switch (value)
                {
                    case null:
                        throw new ArgumentNullException("Charset");
                    default:
                        Encoding.GetEncoding(value);
                        break;
                }
                // Stored in lower case, so "UTF-8" reads back as "utf-8".
                m_Charset = value.ToLower();
            }
        }
        private void AddDefaultHeaders()
        {
            HeaderItem2 ht;

            string[] strNames =
			{
				"Content-Type",
				"Content-Transfer-Encoding",
				"Content-Disposition",
				"Content-ID",
				"Content-Location"
			};

            foreach (string hd in strNames)
            {
                ht = new HeaderItem2(hd, "");
                Headers.Add(ht);
            }
        }
        public HeaderCollection2 Headers
        {
            get { return m_headers; }
        }

        public MimePartList MimeParts
        {
            get { return mimeParts; }
        }

        /// <summary>
        /// The path or URL the content was last loaded from.
        /// </summary>
        public string Source
        {
            get { return m_strSaveAsPath; }
        }

        #region UnencodeContent
        /// <summary>
        /// The getter decodes only when the raw bytes are empty or null and encodedBytes holds
        /// content; otherwise it returns m_DecodeBytes as is.
        /// </summary>
        public byte[] UnencodeContent
        {
            get
            {
                bool isConverted = false;
                if (m_DecodeBytes != null)
                {
                    if (m_DecodeBytes.Length == 0 && encodedBytes != null)
                        isConverted = true;
                }
                else if (encodedBytes != null)
                {
                    isConverted = true;
                }

                if (isConverted)
                {
                    // Matches by prefix, ignoring case, so "Base64 " after trimming or "base64x"
                    // both count as base64.
                    string strCte = Headers.GetValueOfKey("Content-Transfer-Encoding").Trim();

                    if (String.Compare(strCte, 0, "base64", 0, "base64".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        m_TransEncoding = ContentTransferEncoding.EncodingBase64;
                        byte[] pRes = null;
                        // The decoder is called twice: first with a null buffer to learn the
                        // decoded length, then again to fill an array of that size.
                        pRes = new byte[MailConstants.DecodeBase64(encodedBytes, ref pRes)];
                        MailConstants.DecodeBase64(encodedBytes, ref pRes);
                        m_DecodeBytes = pRes;
                    }
                    else if (String.Compare(strCte, 0, "quoted-printable", 0, "quoted-printable".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        m_TransEncoding = ContentTransferEncoding.EncodingQuotedPrintable;
                        byte[] pRes = null;
                        pRes = new byte[MailConstants.DecodeQuotedPrintable(encodedBytes, ref pRes)];
                        MailConstants.DecodeQuotedPrintable(encodedBytes, ref pRes);
                        m_DecodeBytes = pRes;
                    }
                    else if (String.Compare(strCte, 0, "7bit", 0, "7bit".Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        m_TransEncoding = ContentTransferEncoding.Encoding7bit;
                        m_DecodeBytes = encodedBytes;
                    }
                    else
                    {
                        // any other Content-Transfer-Encoding is taken as 8bit
                        m_TransEncoding = ContentTransferEncoding.Encoding8bit;
                        m_DecodeBytes = encodedBytes;
                    }

                    // The encoded source is dropped once decoded, so EncodedContent later
                    // re-encodes from the raw bytes by m_TransEncoding; 7bit and 8bit then fall
                    // back to base64 there.
                    encodedBytes = null;
                }
                return m_DecodeBytes;
            }
            set
            {
                // Clears the cache even when the null check then throws, and stores a copy of the
                // caller's array.
                encodedBytes = null;
                if (value == null)
                    throw new System.NullReferenceException();
                m_DecodeBytes = new byte[value.Length];
                System.Buffer.BlockCopy(value, 0, m_DecodeBytes, 0, value.Length);
            }
        }
        #endregion UnencodeContent

        public string ReportType
        {
            get { return m_report_type; }
            set { m_report_type = value; }
        }
        /// <summary>
        /// Setting the boundary also rewrites this part's Content-Type to a multipart type chosen
        /// from the nested parts; with no nested parts, only the boundary and the trimmed report
        /// type are stored.
        /// </summary>
        public string Boundary
        {
            get { return m_boundary; }
            set
            {
                if (value == null)
                    throw new System.NullReferenceException();

                m_boundary = value;

                string contentType = "multipart/mixed";

                m_report_type = m_report_type.Trim();
                // A report type selects multipart/report, but any rule in the loop below overrides
                // it.
                if (m_report_type.Length > 0)
                    contentType = String.Format("multipart/report;\r\n\treport-type={0}", m_report_type);

                int count = MimeParts.Count;
                if (count == 0)
                    return;

                // Parts are scanned in order and the first rule that fires wins: a PKCS#7
                // signature part gives multipart/signed, a part with a Content-ID gives
                // multipart/related, and text/plain or text/html followed later by an alternative
                // body gives multipart/alternative.
                for (int i = 0; i < count; i++)
                {
                    IMimePartPtr mime = MimeParts[i];
                    string strContentType = ((HeaderCollection2)mime.Headers).GetValueOfKey("Content-Type").ToLower();

                    if (strContentType.IndexOf("application/x-pkcs7-signature") != -1)
                    {
                        contentType = "multipart/signed;\r\n\tprotocol=\"application/x-pkcs7-signature\";\r\n\tmicalg=SHA1";
                        break;
                    }

                    if (((HeaderCollection2)mime.Headers).GetValueOfKey("Content-ID").Trim().Length > 0)
                    {
                        // multipart/related
                        contentType = "multipart/related";
                        break;
                    }
                    else if (strContentType.IndexOf("text/plain") != -1 && i < count - 1)
                    {
                        int j = i + 1;
                        for (j = i + 1; j < count; j++)
                        {
                            string cType = ((HeaderCollection2)MimeParts[j].Headers).GetValueOfKey("Content-Type").ToLower();

                            if (cType.IndexOf("text/html") != -1 ||
                                cType.IndexOf("text/calendar") != -1)
                            {
                                contentType = "multipart/alternative";
                                break;
                            }
                        }
                    }
                    else if (strContentType.IndexOf("text/html") != -1 && i < count - 1)
                    {
                        int j = i + 1;
                        for (j = i + 1; j < count; j++)
                        {
                            string cType = ((HeaderCollection2)MimeParts[j].Headers).GetValueOfKey("Content-Type").ToLower();

                            if (cType.IndexOf("text/calendar") != -1)
                            {
                                contentType = "multipart/alternative";
                                break;
                            }
                        }
                    }

                    // The inner loops only break themselves, so this check stops the outer scan
                    // once an alternative has been found.
                    if (String.Compare(contentType, "multipart/alternative", StringComparison.OrdinalIgnoreCase) == 0)
                        break;
                }

                string strTemp = String.Format("{0};{1}boundary=\"{2}\"", contentType, MailConstants.CRLFTAB, m_boundary);
                Headers.ReplaceHeader(new HeaderItem2("Content-Type", strTemp));
            }
        }

        public IAsyncAction SaveAsAsync(string fileName, bool bOverwrite)
        {
            return AsyncInfo.Run(token => SaveAsCoreAsync(fileName, bOverwrite));
        }

        /// <summary>
        /// Splits at the last slash or backslash; a name with neither makes Substring throw
        /// ArgumentOutOfRangeException before any file is touched.
        /// </summary>
        private async Task SaveAsCoreAsync(string fileName, bool bOverwrite)
        {
            string dir = fileName.Substring(0, fileName.LastIndexOfAny("\\/".ToCharArray()));
            string file = fileName.Substring(fileName.LastIndexOfAny("\\/".ToCharArray()) + 1);

            StorageFolder folder = await Windows.Storage.StorageFolder.GetFolderFromPathAsync(dir);

            // bOverwrite picks between replacing an existing file and failing when one exists.
            StorageFile saveFile = await folder.CreateFileAsync(file, bOverwrite ? CreationCollisionOption.ReplaceExisting : CreationCollisionOption.FailIfExists);
            using (var stream = await saveFile.OpenStreamForWriteAsync().ConfigureAwait(continueOnCapturedContext: false))
            {
                // Writes the decoded content, which first decodes any content held only in encoded
                // form.
                byte[] DecodedContent = UnencodeContent;
                stream.Write(DecodedContent, 0, DecodedContent.Length);
            }
        }
    }
}
