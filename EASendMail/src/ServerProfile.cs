/*
 * Holds the connection settings for one mail server: address and port, authentication, HELO/EHLO
 * behaviour, delivery notification and an optional SOCKS proxy. A profile is built from an address
 * string, with an optional trailing port, or from an address and port, and is then filled in
 * through properties. Most string setters turn null into an empty string, so callers can test
 * Length without null checks. Copy clones every field into a new profile. ToConversationString
 * gives a readable dump with passwords masked. Validate checks that the Exchange and Gmail API
 * protocols have the fields they need.
 */
using System;
using System.Linq;
using System.Text;

namespace EASendMail
{
    public sealed class ServerProfile : ServerProfileBase
	{
        /// <summary>
        /// Empty until set. The constructors always assign it, so a profile never reaches callers
        /// without an address value.
        /// </summary>
        private string server = "";
		private string ewsImpersonatedUser = "";
		private int port = 25;
		private bool ehlo = false;
		private string user = "";
        private string drafts = "drafts";
        private string password = "";
		private string alias = "";
		/// <summary>
		/// Evaluated once per instance when the field initializer runs, so each profile starts with
		/// the local host name as its HELO domain.
		/// </summary>
		private string heloDomain = MailConstants.GetLocalHostName();
		private string mailFrom = "";
		private short mxPreference;
		private bool pipelining;
		private ConnectionType connectType;
		private AuthType authType;
		/// <summary>
		/// Starts as Socks5, so a proxy type is already chosen once SocksProxyServer is set.
		/// </summary>
		private ProxyType proxyProtocol = ProxyType.Socks5;
		private ProtocolType protocol;
		private bool ignoreDeliveryNotificationError;
        private string socksProxyServer = "";
        private int socksProxyPort = 1080;
        private string socksProxyUser = "";
        private string socksProxyPassword = "";
        private DeliveryNotify deliveryNotification;

        /// <summary>
        /// Splits on the last space: "mail.host.com 587" gives Server "mail.host.com" and Port 587.
        /// With no space, the whole string is the server and Port stays 25. A port part that
        /// int.Parse rejects is swallowed, so "host abc" keeps port 25. A parsed 0 goes through the
        /// Port setter and also becomes 25.
        /// </summary>
        public ServerProfile(string serverAddress)
		{
			int index = serverAddress.LastIndexOf(" ");
			if (index == -1)
			{
				this.Server = serverAddress;
			}
			else
			{
				this.Server = serverAddress.Substring(0, index).Trim();
				try
				{
					this.Port = int.Parse(serverAddress.Substring(index + 1).Trim());
				}
				catch (System.Exception)
				{
				}
			}
		}

        /// <summary>
        /// Writes the port field directly and skips the Port setter, so a serverPort of 0 is stored
        /// as 0 and not turned into 25.
        /// </summary>
        public ServerProfile(string serverAddress, int serverPort)
        {
            Server = serverAddress;
            port = serverPort;
        }

        /// <summary>
        /// Gives the same result as the single-argument constructor, including its "address port"
        /// parsing.
        /// </summary>
        public static ServerProfile FromString(string v)
        {
            return new ServerProfile(v);
        }

        public string SocksProxyServer
        {
            get
            {
                return socksProxyServer;
            }
            set
            {
                socksProxyServer = value == null ? "" : value;
            }
        }

        public string SocksProxyUser
        {
            get
            {
                return socksProxyUser;
            }
            set
            {
                socksProxyUser = value == null ? "" : value;
            }
        }

        public string SocksProxyPassword
        {
            get
            {
                return socksProxyPassword;
            }
            set
            {
                socksProxyPassword = value == null ? "" : value;
            }
        }

        public ProxyType ProxyProtocol
        {
            get
            {
                return proxyProtocol;
            }
            set
            {
                proxyProtocol = value;
            }
        }

        public int SocksProxyPort
        {
            get
            {
                return socksProxyPort;
            }
            set
            {
                socksProxyPort = value;
            }
        }


        /// <summary>
        /// Null is stored as an empty string, so Validate's Length checks can't throw on a null
        /// address.
        /// </summary>
        public string Server
        {
            get
            {
                return server;
            }
            set
            {
                server = value == null ? "" : value;
            }
        }

        public bool PIPELINING
        {
            get
            {
                return pipelining;
            }
            set
            {
                pipelining = value;
            }
        }

        public short MXPreference
        {
            get
            {
                return mxPreference;
            }
            set
            {
                mxPreference = value;
            }
        }


        /// <summary>
        /// 0 is treated as "not set" and stored as 25. Any other value, negative ones included, is
        /// kept as given.
        /// </summary>
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = (value == 0 ? 25 : value);
            }
        }

        public ConnectionType ConnectType
        {
            get
            {
                return connectType;
            }
            set
            {
                connectType = value;
            }
        }

        public DeliveryNotify DeliveryNotification
        {
            get
            {
                return deliveryNotification;
            }
            set
            {
                deliveryNotification = value;
            }
        }

        public bool IgnoreDeliveryNotificationError
        {
            get
            {
                return ignoreDeliveryNotificationError;
            }
            set
            {
                ignoreDeliveryNotificationError = value;
            }
        }

        public AuthType AuthType
        {
            get
            {
                return authType;
            }
            set
            {
                authType = value;
            }
        }

        public bool EHLO
        {
            get
            {
                return ehlo;
            }
            set
            {
                ehlo = value;
            }
        }

        public string User
        {
            get
            {
                return user;
            }
            set
            {
                user = value == null ? "" : value;
            }
        }

        public string EWSImpersonatedUser
        {
            get
            {
                return ewsImpersonatedUser;
            }
            set
            {
                ewsImpersonatedUser = value;
            }
        }

        public string Alias
        {
            get
            {
                return alias;
            }
            set
            {
                alias = value == null ? "" : value;
            }
        }

        public string Drafts
        {
            get
            {
                return drafts;
            }
            set
            {
                drafts = value == null ? "" : value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value == null ? "" : value;
            }
        }

        public string HeloDomain
        {
            get
            {
                return heloDomain;
            }
            set
            {
                heloDomain = value == null ? "" : value;
            }
        }


        public string MailFrom
        {
            get
            {
                return mailFrom;
            }
            set
            {
                mailFrom = value == null ? "" : value;
            }
        }

        /// <summary>
        /// The new profile starts from Server through the parsing constructor, then takes every
        /// other field through its setter, Port included, so the source's port replaces whatever
        /// the constructor parsed. Because the setter is used, a port of 0 set by the two-argument
        /// constructor becomes 25 in the copy.
        /// </summary>
        public ServerProfile Copy()
        {
            ServerProfile profile = new ServerProfile(Server);
            profile.User = User;
            profile.Port = Port;
            profile.Password = Password;
            profile.MailFrom = MailFrom;
            profile.ConnectType = ConnectType;
            profile.AuthType = AuthType;
            profile.EHLO = EHLO;
            profile.MXPreference = MXPreference;
            profile.HeloDomain = HeloDomain;
            profile.SocksProxyServer = SocksProxyServer;
            profile.SocksProxyPort = SocksProxyPort;
            profile.SocksProxyUser = SocksProxyUser;
            profile.SocksProxyPassword = SocksProxyPassword;
            profile.ProxyProtocol = ProxyProtocol;
            profile.DeliveryNotification = DeliveryNotification;
            profile.Protocol = Protocol;
            profile.Alias = Alias;
            profile.Drafts = Drafts;
            profile.PIPELINING = PIPELINING;
            profile.IgnoreDeliveryNotificationError = IgnoreDeliveryNotificationError;
            profile.EWSImpersonatedUser = EWSImpersonatedUser;
            return profile;
        }

        public ProtocolType Protocol
        {
            get
            {
                return protocol;
            }
            set
            {
                protocol = value;
            }
        }

        /// <summary>
        /// Writes one "Name: value" line per setting, each ending in CRLF. Both passwords appear
        /// only as "******" when set and as empty text when not. MXPreference,
        /// DeliveryNotification, IgnoreDeliveryNotificationError and EWSImpersonatedUser are not
        /// listed.
        /// </summary>
        public string ToConversationString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("Server: {0}\r\n", Server));
            sb.Append(string.Format("Port: {0}\r\n", Port));
            sb.Append(string.Format("ConnectType: {0}\r\n", ConnectType));
            sb.Append(string.Format("Protocol: {0}\r\n", Protocol));
            sb.Append(string.Format("AuthType: {0}\r\n", AuthType));
            sb.Append(string.Format("User: {0}\r\n", User));
            sb.Append(string.Format("Alias: {0}\r\n", Alias));
            sb.Append(string.Format("Drafts: {0}\r\n", Drafts));
            // Only the length of the password is checked, so its text never goes into the output.
            sb.Append(string.Format("Password: {0}\r\n", Password.Length > 0 ? "******" : ""));
            sb.Append(string.Format("EHLO: {0}\r\n", EHLO));
            sb.Append(string.Format("PIPELINING: {0}\r\n", PIPELINING));
            sb.Append(string.Format("HeloDomain: {0}\r\n", HeloDomain));
            sb.Append(string.Format("MailFrom: {0}\r\n", MailFrom));
            sb.Append(string.Format("SocksProxyServer: {0}\r\n", SocksProxyServer));
            sb.Append(string.Format("SocksProxyPort: {0}\r\n", SocksProxyPort));
            sb.Append(string.Format("SocksProxyUser: {0}\r\n", SocksProxyUser));
            sb.Append(string.Format("SocksProxyPassword: {0}\r\n", SocksProxyPassword.Length > 0 ? "******" : ""));
            sb.Append(string.Format("ProxyProtocol: {0}\r\n", ProxyProtocol));


            return sb.ToString();
        }

        /// <summary>
        /// Only ExchangeWebDav, ExchangeEWS and GmailApi are checked. Any other protocol returns
        /// without checks. Each of the three needs a non-empty Server first, then both User and
        /// Password. The first check that fails throws a plain System.Exception whose message names
        /// the protocol.
        /// </summary>
        public void Validate()
        {
            if (Protocol == ProtocolType.ExchangeWebDav)
            {
                if (Server.Length == 0)
                    throw new System.Exception("Server Address for Exchange WebDav is required!");

                if (User.Length == 0 || Password.Length == 0)
                    throw new System.Exception("User and Password for Exchange WebDav is required!");
            }
            else if (Protocol == ProtocolType.ExchangeEWS)
            {
                if (Server.Length == 0)
                    throw new System.Exception("Server Address for Exchange Web Service is required!");

                if (User.Length == 0 || Password.Length == 0)
                    throw new System.Exception("User and Password for Exchange Web Service is required!");
            }
            else if (Protocol == ProtocolType.GmailApi)
            {
                if (Server.Length == 0)
                    throw new System.Exception("Server Address for Gmail Api is required!");

                if (User.Length == 0 || Password.Length == 0)
                    throw new System.Exception("User and Password for Gmail Api is required!");
            }
        }
    }
}
