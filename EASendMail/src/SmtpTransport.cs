using System;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Windows.Security.Cryptography.Core;
using Windows.Security.Cryptography;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;
using Windows.ApplicationModel;
using Windows.Storage;

namespace EASendMail
{
    #pragma warning disable 1591

    ///
    /// This class provides the SMTP protocol implementation.
    /// 

    public sealed partial class SmtpTransport : MailClientBase
    {
        /// <summary>
        /// The size of the receive buffer in bytes.
        /// </summary>
        private const int m_recvBufsize = 8191;
        private Windows.Networking.Sockets.StreamSocket socket;

        ///
        /// The constructor of SmtpTransport.
        /// 

        public SmtpTransport()
        {
        }

        ///
        /// Destructor of SmtpTransport.
        /// 
        ~SmtpTransport() {
            // The finalizer closes the connection so the socket is released even when the caller
            // never calls QuitAsync or ResetAsync.
            Close(); // make sure connection/resource is closed
        }

        /// <summary>
        /// The receive timeout, in seconds.
        /// </summary>
        private int timeout = 60;
        private StringBuilder conversation = new StringBuilder();
        private string logFileName = "";
        private string lastError = "";            
        private bool saveCopy = true;
        private byte[] m_ReadData = new byte[0];
        private string m_strLastResponse = "";
        private int m_ReadDataSize;
        private int m_ReadStartPos;
        private int m_PRE_MAX_BLOCK_SIZE;
        private bool sendingData;
        private bool rcptToErrorContinue;
        private ServerProfile currentServer;
        private object m_Tag;
        private bool isSslConnection;
        private bool pipeliningOffered;
        private bool m_bFileDeliver;
        private bool m_bNoDelay;
        private CookieCollection cookies;
        /// <summary>
        /// This collection is filled with recipients the server rejected. It is exposed as is
        /// through RecipientsFailed.
        /// </summary>
        private AddressCollection2 recipientsFailed = new AddressCollection2();
        private CancellationToken cancellationToken = CancellationToken.None;
        private string currentCommand = "";
        private bool startTlsOffered;
        private bool dsnOffered;
        private int bytesSent;
        private int bytesTotal;
        private int attemptCount;
        private EventRegistrationTokenTable<EventHandler<StatusEventArgs>> connectedTokens, authorizedTokens, disconnectingTokens, securingTokens;
        private EventRegistrationTokenTable<EventHandler<RecipientEventArgs>> rcptToErrorTokens;
        private EventRegistrationTokenTable<EventHandler<ProgressEventArgs>> sendingDataStreamTokens;

        ///
        /// This event will be fired while the message data is being sent.
        /// 

        public event System.EventHandler<ProgressEventArgs> SendingDataStream
        {
            add { EventRegistrationTokenTable<EventHandler<ProgressEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref sendingDataStreamTokens).AddEventHandler(value); }
            remove { EventRegistrationTokenTable<EventHandler<ProgressEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref sendingDataStreamTokens).RemoveEventHandler(value); }
        }

        ///
        /// This event will be fired while connect SMTP server. 
        /// Define the handler of this event to handle connected event.
        /// 

        public event System.EventHandler<StatusEventArgs> Connected
        {
            add { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref connectedTokens).AddEventHandler(value); }
            remove { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref connectedTokens).RemoveEventHandler(value); }
        }

        ///
        /// This event will be fired while disconnect SMTP server. 
        /// Define the handler of this event to handle disconnecting event.
        /// 

        public event System.EventHandler<StatusEventArgs> Disconnecting
        {
            add { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref disconnectingTokens).AddEventHandler(value); }
            remove { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref disconnectingTokens).RemoveEventHandler(value); }
        }

        ///
        /// This event will be fired while the TLS/SSL authentication is starting. 
        /// Define the handler of this event to handle securing event.
        /// 

        public event System.EventHandler<StatusEventArgs> Securing
        {
            add { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref securingTokens).AddEventHandler(value); }
            remove { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref securingTokens).RemoveEventHandler(value); }
        }

        ///
        /// This event will be fired while the SMTP authentication is started. 
        /// Define the handler of this event to handle authorized event.
        /// 

        public event System.EventHandler<StatusEventArgs> Authorized
        {
            add { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref authorizedTokens).AddEventHandler(value); }
            remove { EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref authorizedTokens).RemoveEventHandler(value); }
        }

        ///
        /// This event will be fired while the SMTP client got RcptToError.
        /// Define the handler of this event to handle RcptToError event.
        /// 

        public event System.EventHandler<RecipientEventArgs> RcptToError
        {
            add { EventRegistrationTokenTable<EventHandler<RecipientEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref rcptToErrorTokens).AddEventHandler(value); }
            remove { EventRegistrationTokenTable<EventHandler<RecipientEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref rcptToErrorTokens).RemoveEventHandler(value); }
        }

        ///
        /// True for SSL connection.
        /// 
        
        public new bool IsSSLConnection
        {
            get
            {
                return isSslConnection;
            }
        }

        ///
        /// Last error message.
        /// 
        
        public new string LastErrorMessage
        {
            get
            {
                return lastError;
            }
        }

        ///
        /// SMTP protocol conversation will be written into SmtpConversation.
        /// 
        
        public string SmtpConversation
        {
            get
            {
                return conversation.ToString();
            }
        }

        ///
        /// Log File Name.
        /// 
        
        public string LogFileName
        {
            get
            {
                return logFileName;
            }

            set
            {
                logFileName = value;
            }
        }

        ///
        /// Save local copy
        /// 
        
        public bool SaveCopy
        {
            get
            {
                return saveCopy;
            }

            set
            {
                saveCopy = value;
            }
        }

        /// <summary>
        /// Turns a bare file name, a package-relative path or an ms-appx / ms-appdata URI into a
        /// Windows disk path with backslashes. A string that has a colon and none of these
        /// prefixes, such as "C:\a.txt", is returned unchanged.
        /// </summary>
        internal string ResolvePath(string strPath)
        {
            // A name with no slash at all is taken to live in the installed package folder. For
            // example, "a.txt" becomes the install path plus "\a.txt". An empty string also goes
            // this way and yields the install path with a trailing backslash.
            if (strPath.IndexOfAny("\\/".ToCharArray()) == -1)
            {
                strPath = Windows.ApplicationModel.Package.Current.InstalledLocation.Path + "\\" + strPath;
                strPath = strPath.Replace("/", "\\");
                return strPath;
            }

            if (strPath.IndexOf(":") == -1 && strPath.Length > 0)
            {
                if (strPath[0] == '/')
                {
                    strPath = "ms-appx://" + strPath;
                }
                else
                {
                    strPath = "ms-appx:///" + strPath;
                }
            }

            if (String.Compare(strPath, 0, "ms-appx:/", 0, "ms-appx:/".Length) == 0)
            {
                // convert ms-appx:///temp/a.txt to a path in the installed package folder
                strPath = strPath.Substring("ms-appx:/".Length);
                // After "ms-appx:/" is cut off, leading slashes remain. "//temp/a.txt" loses them
                // here and becomes "temp/a.txt".
                int i = 0;
                
                for (i = 0; i < strPath.Length; i++)
                {
                    if (strPath[i] != '\\' && strPath[i] != '/')
                    {
                        break;
                    }
                }

                if (i > 0)
                {
                    strPath = strPath.Substring(i);
                }
                strPath = Windows.ApplicationModel.Package.Current.InstalledLocation.Path + "\\" + strPath;
                strPath = strPath.Replace("/", "\\");
            }
            else if (String.Compare(strPath, 0, "ms-appdata:///local/", 0, "ms-appdata:///local/".Length) == 0)
            {
                strPath = strPath.Substring("ms-appdata:///local/".Length);
                strPath = Windows.Storage.ApplicationData.Current.LocalFolder.Path + "\\" + strPath;
                strPath = strPath.Replace("/", "\\");
            }
            else if (String.Compare(strPath, 0, "ms-appdata:///temp/", 0, "ms-appdata:///temp/".Length) == 0)
            {
                // convert ms-appdata:///temp/test.txt to a path in the app's temporary folder
                strPath = strPath.Substring("ms-appdata:///temp/".Length);
                strPath = Windows.Storage.ApplicationData.Current.TemporaryFolder.Path + "\\" + strPath;
                strPath = strPath.Replace("/", "\\");
            }
            else if (String.Compare(strPath, 0, "ms-appdata:///roaming/", 0, "ms-appdata:///roaming/".Length) == 0)
            {
                // convert ms-appdata:///roaming/test.txt to a path in the app's roaming folder
                strPath = strPath.Substring("ms-appdata:///roaming/".Length);
                strPath = Windows.Storage.ApplicationData.Current.RoamingFolder.Path + "\\" + strPath;
                strPath = strPath.Replace("/", "\\");
            }
            return strPath;
        }

        /// Tag for user's defined usage.

        public object Tag
        {
            get
            {
                return m_Tag;
            }

            set
            {
                m_Tag = value;
            }
        }

        /// Recipients of e-mail that can't be sent to successfully.

        public AddressCollection2 RecipientsFailed
        {
            get
            {
                return recipientsFailed;
            }
        }

        public bool RcptToErrorContinue
        {
            get
            {
                return rcptToErrorContinue;
            }
            set
            {
                rcptToErrorContinue = value;
            }
        }

        public ServerProfile CurrentSmtpServer
        {
            get
            {
                return currentServer;
            }
        }

        ///
        /// Reset all resources used by the SMTP component. Call this method before all methods of component to make sure all resources be clean and available.
        /// 
        public Windows.Foundation.IAsyncAction ResetAsync()
        {
            // Reset sends RSET through StartResetAsync and keeps the connection, unlike QuitAsync,
            // which says goodbye through StartQuitAsync and closes it.
            return AsyncInfo.Run(StartResetAsync);
        }

        ///
        /// Say goodbye to SMTP server and reset all resources.
        /// 

        public Windows.Foundation.IAsyncAction QuitAsync()
        {
            return AsyncInfo.Run(StartQuitAsync);
        }

        /// <summary>
        /// Computes the keyed MD5 digest used for challenge sign-in, following the standard HMAC
        /// construction with a 64-byte block. Only the first output.Length bytes of the 16-byte
        /// digest are copied, so output must be no longer than 16 bytes.
        /// </summary>
        private void HmacMd5(byte[] data, byte[] key, byte[] output)
        {
            byte[] ipad = new byte[64];
            byte[] opad = new byte[64];
            byte[] keyData = new byte[key.Length];
            Buffer.BlockCopy(key, 0, keyData, 0, key.Length);
            int keyLength = key.Length;

            // The one hash object serves for every pass; GetValueAndReset clears it each time, so
            // the key hash, inner hash and outer hash never mix.
            CryptographicHash hash = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5).CreateHash();
            // A key longer than the 64-byte block is replaced by its own MD5 digest, so keyLength
            // drops to 16. A 100-byte key therefore gives 16 key bytes followed by 48 zero bytes
            // in each pad.
            if (keyLength > 64)
            {
                hash.Append(CryptographicBuffer.CreateFromByteArray(key));
                keyData = null;
                CryptographicBuffer.CopyToByteArray(hash.GetValueAndReset(), out keyData);
                keyLength = 16;
            }

            // Pad bytes past keyLength stay zero, so a short key is zero-filled to 64 bytes before
            // the XOR.
            Buffer.BlockCopy(keyData, 0, ipad, 0, keyLength);
            Buffer.BlockCopy(keyData, 0, opad, 0, keyLength);

            // Every one of the 64 bytes is XORed, including the zero fill, so a 5-byte key still
            // yields full 64-byte inner and outer pads.
            for (int i = 0; i < 64; i++)
            {
                ipad[i] ^= 0x36;
                opad[i] ^= 0x5c;
            }

            // The inner pass hashes the inner pad followed by the data.
            hash.Append(CryptographicBuffer.CreateFromByteArray(ipad));
            hash.Append(CryptographicBuffer.CreateFromByteArray(data));
            byte[] inner = null;
            CryptographicBuffer.CopyToByteArray(hash.GetValueAndReset(), out inner);

            // The outer pass hashes the outer pad followed by the 16-byte inner digest, and its
            // result is the returned value.
            hash.Append(CryptographicBuffer.CreateFromByteArray(opad));
            hash.Append(CryptographicBuffer.CreateFromByteArray(inner));
            byte[] digest = null;
            CryptographicBuffer.CopyToByteArray(hash.GetValueAndReset(), out digest);

            Buffer.BlockCopy(digest, 0, output, 0, output.Length);
        }

        ///
        /// Send message data directly
        /// 
        /// SMTP server
        /// e-mail data to be sent.
        /// e-mail sender
        /// e-mail recipients
        /// 
        public Windows.Foundation.IAsyncAction SendRawMailAsync(ServerProfile server, [ReadOnlyArray()] Byte[] mail, MailAddress2 from, AddressCollection2 recipients)
        {
            return AsyncInfo.Run(new SendRawMailState { owner = this, settings = server, content = mail, from = from, recipients = recipients }.SendAsync);
        }

        /// 
        /// Send E-mail through remote SMTP server
        /// 
        /// Remote mail server.
        /// E-mail data will be sent.
        /// 
        public Windows.Foundation.IAsyncAction SendMailAsync(ServerProfile server, MailMessage mail)
        {
            return AsyncInfo.Run(new SendMailState { owner = this, settings = server, message = mail }.SendAsync);
        }

        public Windows.Foundation.IAsyncAction TestRecipientsAsync(ServerProfile server, MailMessage mail)
        {
            return AsyncInfo.Run(new TestRecipientsState { owner = this, settings = server, message = mail }.SendAsync);
        }

        ///
        /// Send e-mail through selected SMTP server
        /// 
        /// 
        public Windows.Foundation.IAsyncAction SendMailAsync(MailMessage mail)
        {
            return AsyncInfo.Run(new SendMailContext { Owner = this, Message = mail }.SendMessageAsync);
        }

        ///
        /// Send MailMessage object to specific SMTP server queue.
        /// 
        /// Remote SMTP server
        /// Mail message will be sent.
        /// Instance
        /// E-mail submission service
        /// WebService account
        /// WebService password
        /// 
        public Windows.Foundation.IAsyncAction PostToRemoteQueueAsync(ServerProfile server, MailMessage mail, string instance, string url, string user, string password)
        {
            return AsyncInfo.Run(new PostRemoteQueueState { Owner = this, Account = server, Message = mail, ServiceUrl = url, UserName = user, Password = password, Instance = instance }.PostAsync);
        }

        /// <summary>
        /// Builds a single "X-Delivery-Server" header that carries every server setting for the
        /// remote submission queue, encoded as UTF-8.
        /// </summary>
        private static byte[] GetDeliverData(ServerProfile server)
        {
            byte[] deliverData;
            StringBuilder sbDelvData = new StringBuilder();
            int dataLen;
            // Each text value is written as a quoted string: a quote in it is escaped, and a line
            // break, which would end the header, is left out.
            Func<string, string> quoted = value => value.Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "");

            // Each parameter is folded onto its own line with CRLF plus tab. The last one ends
            // with a bare CRLF, which closes the header.
            sbDelvData.Append("X-Delivery-Server:;");
            dataLen = server.Server.Trim().Length;
            // The host parameter is left out when the server name is blank or only whitespace. All
            // other parameters are always written, even when they are empty.
            if (dataLen > 0)
            {
                sbDelvData.Append(String.Format("host=\"{0}\";\r\n\t", quoted(server.Server)));
            }
            sbDelvData.Append(String.Format("port=\"{0}\";\r\n\t", server.Port));
            sbDelvData.Append(String.Format("user=\"{0}\";\r\n\t", quoted(server.User)));
            sbDelvData.Append(String.Format("password=\"{0}\";\r\n\t", quoted(server.Password)));
            sbDelvData.Append(String.Format("mailfrom=\"{0}\";\r\n\t", quoted(server.MailFrom)));
            sbDelvData.Append(String.Format("helodomain=\"{0}\";\r\n\t", quoted(server.HeloDomain)));
            // The flag is written as 1 or 0, and the enum settings below as their integer values.
            // Renumbering those enums changes what the receiving queue reads.
            sbDelvData.Append(String.Format("ehlo=\"{0}\";\r\n\t", server.EHLO ? 1:0));
            sbDelvData.Append(String.Format("connectType=\"{0}\";\r\n\t", (int)server.ConnectType));
            sbDelvData.Append(String.Format("authType=\"{0}\";\r\n\t", (int)server.AuthType));
            sbDelvData.Append(String.Format("socksProxyServer=\"{0}\";\r\n\t", quoted(server.SocksProxyServer)));
            sbDelvData.Append(String.Format("socksProxyPort=\"{0}\";\r\n\t", server.SocksProxyPort));
            sbDelvData.Append(String.Format("socksProxyUser=\"{0}\";\r\n\t", quoted(server.SocksProxyUser)));
            sbDelvData.Append(String.Format("socksProxyPassword=\"{0}\";\r\n\t", quoted(server.SocksProxyPassword)));
            sbDelvData.Append(String.Format("proxyProtocol=\"{0}\";\r\n\t", (int)server.ProxyProtocol));
            sbDelvData.Append(String.Format("protocol=\"{0}\";\r\n\t", (int)server.Protocol));
            sbDelvData.Append(String.Format("alias=\"{0}\";\r\n\t", quoted(server.Alias)));
            sbDelvData.Append(String.Format("drafts=\"{0}\";\r\n", quoted(server.Drafts)));

            deliverData = Encoding.UTF8.GetBytes(sbDelvData.ToString());
            return deliverData;
        }
    }
}
