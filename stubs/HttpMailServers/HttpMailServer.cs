// Stand-in for the HTTP mail servers that the mail library speaks to, on 127.0.0.1 (one listener, a path
// per service): Exchange Web Services (SOAP CreateItem at /ews/exchange.asmx; Basic or bearer sign-in,
// impersonation), Exchange WebDAV (PUT into a mailbox folder, PROPPATCH of the Bcc property, MOVE to the
// mail submission URI; Basic sign-in, or forms sign-in at /exchweb/bin/auth/owaauth.dll with 440 for a
// request without its session cookie), an HTTP mail API (a message/rfc822 upload to .../messages/send
// with a bearer token) and a remote send queue (an XML request at /queue). Each checks what a real
// server needs, answers in the form the library reads, and records the messages it accepts instead of
// delivering them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;

namespace HttpMailServers
{
    /// <summary>A message a service accepted: the mailbox that sent it, its recipients and the message.</summary>
    public sealed class SentMail
    {
        public string Mailbox, Mime, Detail = "";
        public List<string> Recipients = new List<string>();
        public bool SavedCopy;
    }

    public sealed class HttpMailServer : IDisposable
    {
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string EwsTypes = "http://schemas.microsoft.com/exchange/services/2006/types";
        private const string EwsMessages = "http://schemas.microsoft.com/exchange/services/2006/messages";

        /// <summary>The account: Basic and forms sign-in take User and Password, bearer sign-in takes Token.</summary>
        public string User = "alice", Password = "secret", Token = "";
        /// <summary>WebDAV signs in through the forms page: a request without its session cookie gets 440.</summary>
        public bool FormsSignIn;
        public readonly List<SentMail> Sent = new List<SentMail>();
        /// <summary>"METHOD path" of every request, in order.</summary>
        public readonly List<string> Requests = new List<string>();

        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private readonly Dictionary<string, SentMail> drafts = new Dictionary<string, SentMail>();
        private readonly int port;

        public HttpMailServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(ServeAsync);
        }

        /// <summary>"127.0.0.1:port", the way a server name is written.</summary>
        public string Address { get { return "127.0.0.1:" + port; } }

        public void Dispose() { listener.Close(); }

        private async Task ServeAsync()
        {
            // Requests are handled one at a time, each finished before the next is accepted, while
            // a real server serves them in parallel.
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Handle(context); }
                catch (Exception e) { Reply(context, 500, "text/plain", e.Message); }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            Requests.Add(request.HttpMethod + " " + path);
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            bool post = request.HttpMethod == "POST";
            if (post && path == "/ews/exchange.asmx")
                Ews(context, body);
            else if (post && path == "/exchweb/bin/auth/owaauth.dll")
                FormsSignInPage(context, body);
            else if (path.StartsWith("/exchange/"))
                Dav(context, path, body);
            else if (post && path.EndsWith("/messages/send"))
                MailApi(context, body);
            else if (post && path == "/queue")
                Queue(context, body);
            else
                Reply(context, 404, "text/plain", "Not Found");
        }

        private void Ews(HttpListenerContext context, byte[] body)
        {
            HttpListenerRequest request = context.Request;
            bool bearer = BearerSignedIn(request);
            if (!bearer && !BasicSignedIn(request))
            {
                Challenge(context);
                return;
            }
            if (!IsType(request, "text/xml"))
            {
                Reply(context, 415, "text/plain", "Unsupported Media Type");
                return;
            }
            var soap = new XmlDocument();
            soap.LoadXml(Encoding.UTF8.GetString(body));
            var ns = new XmlNamespaceManager(soap.NameTable);
            ns.AddNamespace("s", Soap);
            ns.AddNamespace("t", EwsTypes);
            ns.AddNamespace("m", EwsMessages);
            XmlNode principal = soap.SelectSingleNode("/s:Envelope/s:Header/t:ExchangeImpersonation/t:ConnectingSID/t:PrincipalName", ns);
            var create = (XmlElement)soap.SelectSingleNode("/s:Envelope/s:Body/m:CreateItem", ns);
            XmlNode content = create == null ? null : create.SelectSingleNode("m:Items/t:Message/t:MimeContent", ns);
            if (content == null)
            {
                Reply(context, 500, "text/xml", Fault("ErrorSchemaValidation", "The request failed schema validation."));
                return;
            }
            // A user's token names its mailbox; an application's token names none and must impersonate one.
            string mailbox = !bearer ? User : Claim("upn").Length > 0 ? Claim("upn") : Claim("unique_name");
            if (principal != null)
                mailbox = principal.InnerText.Trim();
            if (mailbox.Length == 0)
            {
                Reply(context, 500, "text/xml", Fault("ErrorInvalidExchangeImpersonationHeaderData", "ExchangeImpersonation SOAP header must be present for this type of OAuth token."));
                return;
            }
            string mime = Encoding.UTF8.GetString(Convert.FromBase64String(content.InnerText));
            var mail = new SentMail
            {
                Mailbox = mailbox, Mime = mime, Recipients = Recipients(mime, "To", "Cc", "Bcc"),
                SavedCopy = create.GetAttribute("MessageDisposition") == "SendAndSaveCopy", Detail = request.Headers["X-AnchorMailbox"] ?? ""
            };
            if (mail.Recipients.Count == 0)
            {
                Reply(context, 200, "text/xml", EwsResponse("Error", "ErrorInvalidRecipients", "At least one recipient isn't valid."));
                return;
            }
            Sent.Add(mail);
            Reply(context, 200, "text/xml", EwsResponse("Success", "NoError", ""));
        }

        private static string EwsResponse(string responseClass, string code, string text)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"" + Soap + "\"><s:Body><m:CreateItemResponse xmlns:m=\"" + EwsMessages +
                "\" xmlns:t=\"" + EwsTypes + "\"><m:ResponseMessages><m:CreateItemResponseMessage ResponseClass=\"" + responseClass + "\">" +
                (text.Length > 0 ? "<m:MessageText>" + text + "</m:MessageText>" : "") + "<m:ResponseCode>" + code +
                "</m:ResponseCode><m:Items /></m:CreateItemResponseMessage></m:ResponseMessages></m:CreateItemResponse></s:Body></s:Envelope>";
        }

        private static string Fault(string code, string text)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"" + Soap + "\"><s:Body><s:Fault><faultcode>s:Client</faultcode><faultstring>" +
                text + "</faultstring><detail><ResponseCode>" + code + "</ResponseCode></detail></s:Fault></s:Body></s:Envelope>";
        }

        /// <summary>A string claim of the bearer token's payload (its middle, base64url part), or "".</summary>
        private string Claim(string name)
        {
            // The payload is read without checking the token's signature, audience or expiry,
            // which a real server verifies before trusting a claim.
            string payload = Token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(payload));
            return Regex.Match(json, "\"" + name + "\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>The forms sign-in page: good credentials get the session cookies, others the page again.</summary>
        private void FormsSignInPage(HttpListenerContext context, byte[] body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    form[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
            }
            string user, password, destination;
            if (IsType(context.Request, "application/x-www-form-urlencoded") && form.TryGetValue("destination", out destination) &&
                form.TryGetValue("username", out user) && form.TryGetValue("password", out password) &&
                user.Substring(user.IndexOf('\\') + 1) == User && password == Password)
            {
                string session = Guid.NewGuid().ToString("N");
                // Sessions never expire here, so 440 comes only for a missing or unknown cookie,
                // while a real forms sign-in also times sessions out.
                sessions.Add(session);
                context.Response.Headers.Add("Set-Cookie", "sessionid=" + session + "; path=/");
                context.Response.Headers.Add("Set-Cookie", "cadata=" + Guid.NewGuid().ToString("N") + "; path=/");
            }
            Reply(context, 200, "text/html", "<html><body>Sign in</body></html>");
        }

        private void Dav(HttpListenerContext context, string path, byte[] body)
        {
            HttpListenerRequest request = context.Request;
            Cookie session = request.Cookies["sessionid"];
            if (FormsSignIn && (session == null || !sessions.Contains(session.Value)))
            {
                Reply(context, 440, "text/plain", "Login Timeout", "Login Timeout");
                return;
            }
            if (!FormsSignIn && !BasicSignedIn(request))
            {
                Challenge(context);
                return;
            }
            string mailboxRoot = "/exchange/" + User + "/";
            if (!path.StartsWith(mailboxRoot))
            {
                Reply(context, 403, "text/plain", "Forbidden");
                return;
            }
            SentMail draft;
            drafts.TryGetValue(path, out draft);
            if (request.HttpMethod == "PUT" && IsType(request, "message/rfc822"))
            {
                // The Bcc header of the message is not read: the Bcc property carries those recipients.
                string mime = Encoding.UTF8.GetString(body);
                drafts[path] = new SentMail { Mailbox = User, Mime = mime, Recipients = Recipients(mime, "To", "Cc") };
                Reply(context, 201, "text/plain", "Created");
            }
            else if (request.HttpMethod == "PROPPATCH" && draft != null && IsType(request, "text/xml"))
            {
                var update = new XmlDocument();
                update.LoadXml(Encoding.UTF8.GetString(body));
                var ns = new XmlNamespaceManager(update.NameTable);
                ns.AddNamespace("d", "DAV:");
                ns.AddNamespace("h", "urn:schemas:mailheader:");
                XmlNode bcc = update.SelectSingleNode("/d:propertyupdate/d:set/d:prop/h:bcc", ns);
                if (bcc != null)
                    draft.Recipients.AddRange(Addresses(bcc.InnerText));
                Reply(context, 207, "text/xml", "<?xml version=\"1.0\"?><a:multistatus xmlns:a=\"DAV:\"><a:response><a:href>" + request.Url +
                    "</a:href><a:status>HTTP/1.1 200 OK</a:status></a:response></a:multistatus>");
            }
            else if (request.HttpMethod == "MOVE" && draft != null)
            {
                // Moving an item to the mailbox's submission URI sends it.
                if (request.Headers["Destination"] != "http://" + Address + mailboxRoot + "##DavMailSubmissionURI##/" || draft.Recipients.Count == 0)
                {
                    Reply(context, 409, "text/plain", "Conflict");
                    return;
                }
                drafts.Remove(path);
                Sent.Add(draft);
                Reply(context, 201, "text/plain", "Created");
            }
            else
                Reply(context, 400, "text/plain", "Bad Request");
        }

        private void MailApi(HttpListenerContext context, byte[] body)
        {
            HttpListenerRequest request = context.Request;
            if (!BearerSignedIn(request))
            {
                context.Response.AddHeader("WWW-Authenticate", "Bearer realm=\"127.0.0.1\"");
                Reply(context, 401, "application/json", "{\"error\":{\"code\":401,\"message\":\"Request had invalid authentication credentials.\",\"status\":\"UNAUTHENTICATED\"}}");
                return;
            }
            string mime = Encoding.UTF8.GetString(body);
            var mail = new SentMail { Mailbox = User, Mime = mime, Recipients = Recipients(mime, "To", "Cc", "Bcc") };
            if (request.QueryString["uploadType"] != "media" || !IsType(request, "message/rfc822") || mail.Recipients.Count == 0)
            {
                Reply(context, 400, "application/json", "{\"error\":{\"code\":400,\"message\":\"A message/rfc822 upload with a recipient is required.\",\"status\":\"INVALID_ARGUMENT\"}}");
                return;
            }
            Sent.Add(mail);
            string id = Guid.NewGuid().ToString("N").Substring(0, 16);
            Reply(context, 200, "application/json", "{\"id\":\"" + id + "\",\"threadId\":\"" + id + "\",\"labelIds\":[\"SENT\"]}");
        }

        /// <summary>
        /// The queue takes the message with the transport headers it delivers by: X-Delivery-Server (the SMTP
        /// server's settings), X-Sender and X-Rcpt-To. Detail is "instance host:port".
        /// </summary>
        private void Queue(HttpListenerContext context, byte[] body)
        {
            if (!BasicSignedIn(context.Request))
            {
                Challenge(context);
                return;
            }
            var xml = new XmlDocument();
            xml.LoadXml(Encoding.UTF8.GetString(body));
            XmlNode data = xml.DocumentElement.SelectSingleNode("QueueRequest/PostData");
            XmlNode instance = xml.DocumentElement.SelectSingleNode("QueueRequest/Instance");
            string mime = data == null ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(data.InnerText));
            Match server = Regex.Match(Header(mime, "X-Delivery-Server"), "host=\"([^\"]*)\";\\s*port=\"([^\"]*)\"");
            var mail = new SentMail
            {
                Mime = mime, Mailbox = Addresses(Header(mime, "X-Sender")).FirstOrDefault() ?? "", Recipients = Recipients(mime, "X-Rcpt-To"),
                Detail = (instance == null ? "" : instance.InnerText) + " " + server.Groups[1].Value + ":" + server.Groups[2].Value
            };
            if (!server.Success || mail.Mailbox.Length == 0 || mail.Recipients.Count == 0)
            {
                Reply(context, 200, "text/xml", QueueResponse("InvalidRequest", "A delivery server, a sender and recipients are required."));
                return;
            }
            Sent.Add(mail);
            Reply(context, 200, "text/xml", QueueResponse("NoError", "Queued"));
        }

        private static string QueueResponse(string code, string message)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><ResponseBody><QueueResponse><ResponseCode>" + code +
                "</ResponseCode><ResponseMessage>" + message + "</ResponseMessage></QueueResponse></ResponseBody>";
        }

        private bool BasicSignedIn(HttpListenerRequest request)
        {
            string auth = request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Basic "))
                return false;
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6)));
            int colon = pair.IndexOf(':');
            string user = pair.Substring(0, colon);
            // Whatever stands before a backslash is dropped unchecked, so any domain passes, while
            // a real server signs in the account of that domain.
            return user.Substring(user.IndexOf('\\') + 1) == User && pair.Substring(colon + 1) == Password;
        }

        private bool BearerSignedIn(HttpListenerRequest request)
        {
            // Only an exact match with Token passes, and any string set as Token is accepted; no
            // signature, audience or expiry is checked.
            return Token.Length > 0 && request.Headers["Authorization"] == "Bearer " + Token;
        }

        private static void Challenge(HttpListenerContext context)
        {
            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"127.0.0.1\"");
            Reply(context, 401, "text/plain", "Unauthorized");
        }

        private static bool IsType(HttpListenerRequest request, string type)
        {
            return string.Equals((request.ContentType ?? "").Split(';')[0].Trim(), type, StringComparison.OrdinalIgnoreCase);
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, string text, string description = null)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            if (description != null)
                response.StatusDescription = description;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>The unfolded value of a header in the message's header block, or "".</summary>
        private static string Header(string mime, string name)
        {
            int end = mime.IndexOf("\r\n\r\n");
            Match m = Regex.Match(end < 0 ? mime : mime.Substring(0, end), "^" + Regex.Escape(name) + @":([^\r\n]*(?:\r\n[ \t][^\r\n]*)*)",
                RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return Regex.Replace(m.Groups[1].Value, @"\r\n[ \t]", " ").Trim();
        }

        private static IEnumerable<string> Addresses(string value)
        {
            return Regex.Matches(value, "[^\\s<>,;\"]+@[^\\s<>,;\"]+").Cast<Match>().Select(m => m.Value);
        }

        private static List<string> Recipients(string mime, params string[] headers)
        {
            return headers.SelectMany(h => Addresses(Header(mime, h))).ToList();
        }
    }
}
