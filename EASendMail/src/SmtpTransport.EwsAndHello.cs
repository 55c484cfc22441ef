/*
 * Sends mail either over Exchange Web Services or over an SMTP session. SendExchangeMailAsync
 * builds a SOAP CreateItem request holding the base64 MIME, posts it, and turns an error
 * ResponseCode into a MailOperationException. SendHelloAsync sends EHLO or HELO, records the
 * STARTTLS, PIPELINING and DSN flags from the reply, then hands the upper-cased reply to
 * AuthenticateAsync. AuthenticateAsync picks a mechanism from the AUTH line or the profile and
 * runs it. ConnectAsync wraps OpenSessionAsync as a WinRT IAsyncAction and stores its cancellation
 * token in the shared cancellationToken field first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime; 

using Windows.Foundation.Metadata; 
using Windows.Foundation; 
using Windows.Foundation.Collections; 
using Windows.Storage;
using Windows.Storage.Streams;
using System.Text;
using System.Threading.Tasks;
using Windows.Networking.Sockets;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using System.Threading;
using Windows.Data.Xml.Dom;

namespace EASendMail
{
    //mail handler
    public sealed partial class SmtpTransport : MailClientBase
    {
        /// <summary>
        /// Posts one message to an EWS endpoint. The full request, with the encoded MIME, goes to
        /// the server, while the conversation and log get a shortened copy. It returns normally
        /// when the response code starts with NoError or is absent, and throws
        /// MailOperationException otherwise.
        /// </summary>
        private async Task SendExchangeMailAsync(ServerProfile server, byte[] mimeData)
        {
            string url;
            currentServer = server.Copy();
            url = currentServer.Server;

            // A server value with no slash is treated as a bare host and gets the default EWS
            // path, so "host" becomes "host/ews/exchange.asmx".
            if (url.IndexOf("/") == -1)
            {
                url += "/ews/exchange.asmx";
            }

            if (string.Compare(url, 0, "http", 0, 4, StringComparison.OrdinalIgnoreCase) != 0)
            {
                if (currentServer.ConnectType == ConnectionType.ConnectNormal)
                {
                    url = "http://" + url;
                }
                else
                {
                    url = "https://" + url;
                }
            }

            // Clears the transcript, the current command and the failed-recipient list, so state
            // from an earlier send does not carry into this one.
            conversation.Remove(0, conversation.Length);
            currentCommand = "";
            recipientsFailed.Clear();
            conversation.Append("Resolving server ...\r\n");
            conversation.Append(currentServer.ToConversationString());
            conversation.Append("\r\n");
            await AppendLogFileAsync(conversation.ToString());

            string reqdata = @"<?xml version=""1.0"" encoding=""utf-8""?>
<s:Envelope xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:t=""http://schemas.microsoft.com/exchange/services/2006/types"">
";

            string mailboxTo = "";
            // BuildImpersonationHeader adds its header text to the envelope and may set mailboxTo
            // through the ref. A non-empty mailboxTo then names the mailbox whose Sent Items
            // folder receives the copy, and it is also passed to PostXmlAsync.
            reqdata += this.BuildImpersonationHeader(server, ref mailboxTo);

            reqdata += @"<s:Body>
";

            // SendAndSaveCopy stores the sent message in the sentitems distinguished folder, while
            // SendOnly saves nothing.
            if (saveCopy == true)
            {
                reqdata += @"<CreateItem MessageDisposition=""SendAndSaveCopy"" xmlns=""http://schemas.microsoft.com/exchange/services/2006/messages"" >
<SavedItemFolderId>
<t:DistinguishedFolderId Id=""sentitems"" >
";
                if (mailboxTo.Length > 0)
                {
                    reqdata += string.Format("<t:Mailbox><t:EmailAddress>{0}</t:EmailAddress></t:Mailbox>", mailboxTo);
                }
                reqdata += @"</t:DistinguishedFolderId></SavedItemFolderId>
";
            }
            else
            {
                reqdata += @"<CreateItem MessageDisposition=""SendOnly"" xmlns=""http://schemas.microsoft.com/exchange/services/2006/messages"" >
";
            }

            reqdata += @"<Items>
<t:Message>
<t:MimeContent CharacterSet=""utf-8"" >
";
            // covert mime to base64 encoded string
            reqdata += Convert.ToBase64String(mimeData);
            reqdata += @"</t:MimeContent>
</t:Message>
</Items>
</CreateItem>
</s:Body>
</s:Envelope>
";
            // The data object doesn't contain the encoded mime. So we don't log all mime 
             string data = @"<?xml version=""1.0"" encoding=""utf-8""?>
<s:Envelope xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:t=""http://schemas.microsoft.com/exchange/services/2006/types"">
<s:Body>
<CreateItem MessageDisposition=""SendAndSaveCopy"" xmlns=""http://schemas.microsoft.com/exchange/services/2006/messages"" >
<SavedItemFolderId>
<t:DistinguishedFolderId Id=""sentitems"" />
</SavedItemFolderId>
<Items>
<t:Message>
";

            data += string.Format("[data steam] {0}\r\n", mimeData.Length);
            data += @"</t:Message>
</Items>
</CreateItem>
</s:Body>
</s:Envelope>
";
 
            // Only reqdata, the full request with the base64 MIME, is encoded as UTF-8 and sent.
            // The shortened data string goes only to the conversation and the log file.
            byte[] requestBytes = Encoding.UTF8.GetBytes(reqdata);
            conversation.Append("Prepare PostData\r\n");
            conversation.Append(data);
            await this.AppendLogFileAsync("Prepare PostData\r\n");
            await this.AppendLogFileAsync(data);

            string strReceived;
            strReceived = await this.PostXmlAsync(url, currentServer.User, currentServer.Password, server.AuthType, requestBytes, mailboxTo);
            StatusEventArgs args;
            // Disconnecting is raised as soon as the POST returns, before the response is parsed,
            // so it fires even when the response reports an error or is not valid XML.
            // InvocationList is null when no handler is registered.
            EventHandler<StatusEventArgs> handler = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref disconnectingTokens).InvocationList;
            if (handler != null)
            {
                args = new StatusEventArgs();
                args.Status = "Disconnecting ...";
                handler(this, args);
            }

            XmlDocument respDoc = new XmlDocument();
            // LoadXml throws if the server's reply is not well-formed XML, and no response code is
            // checked in that case.
            respDoc.LoadXml(strReceived);
            // These prefixes must match the ones used in the XPath queries below. The m prefix
            // maps the EWS messages namespace that CreateItemResponse is in.
            PropertySet namespaces = new PropertySet();
            namespaces.Add("s", "http://schemas.xmlsoap.org/soap/envelope/");
            namespaces.Add("t", "http://schemas.microsoft.com/exchange/services/2006/types");
            namespaces.Add("m", "http://schemas.microsoft.com/exchange/services/2006/messages");

            XmlElement root = respDoc.DocumentElement;
            IXmlNode responseCode = root.SelectSingleNodeNS("s:Body/m:CreateItemResponse/m:ResponseMessages/m:CreateItemResponseMessage/m:ResponseCode", namespaces);
            string strRes = "NoError";
            // A missing ResponseCode element counts as success, because strRes keeps its default
            // of "NoError".
            if (responseCode != null)
            {
                strRes = responseCode.InnerText.Trim("\r\n \t".ToCharArray());
            }
            // Only the first seven characters are compared, case-insensitively, so any code that
            // begins with "NoError" counts as success. For example, "ErrorInvalidRecipients" fails
            // the check and is thrown with the MessageText, or with "Server Error" if there is
            // none.
            if (string.Compare(strRes, 0, "NoError", 0, "NoError".Length, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                responseCode = root.SelectSingleNodeNS("s:Body/m:CreateItemResponse/m:ResponseMessages/m:CreateItemResponseMessage/m:MessageText", namespaces);
                string strError = "Server Error";
                if (responseCode != null)
                {
                    strError = responseCode.InnerText;
                }
                throw new MailOperationException(strRes, strError);
            }
        }

        /// <summary>
        /// Returns the upper-cased greeting reply. It sets the startTlsOffered, pipeliningOffered
        /// and dsnOffered fields, and before returning it authenticates through AuthenticateAsync.
        /// </summary>
        private async Task<string> SendHelloAsync(ServerProfile server, bool authenticate)
        {
            // Cleared first so the flag stays false if the greeting fails and an exception leaves
            // the method early.
            pipeliningOffered = false;

            // EHLO is needed whenever credentials are set or DSN is requested, because AUTH and
            // DSN are extensions that only an EHLO reply advertises. Plain HELO is used only when
            // none of these apply.
            if (server.EHLO == true ||
                (server.User.Length > 0 && server.Password.Length > 0) ||
                server.DeliveryNotification != DeliveryNotify.None)
            {
                // let EHLO do the job always
                string command = string.Format("EHLO {0}\r\n", server.HeloDomain);
                await this.SendStringAsync(command);
            }
            else
            {
                // send HELO
                string command = string.Format("HELO {0}\r\n", server.HeloDomain);
                await this.SendStringAsync(command);
            }

            string code = "";
            string text = "";

            SmtpResponse rec = await GetSmtpResponse();
            code = rec.Code;
            text = rec.Text;

            // Any reply class other than 2xx ends the session setup. The exception carries the
            // transcript and the current server profile.
            if (code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = conversation.ToString(),
                    Response = currentServer.Copy(),
                    Reference = currentCommand
                };  
            }

            // Upper-casing makes the keyword checks case-insensitive. Each check is a plain
            // substring search anywhere in the reply text.
            string features = text.ToUpper();
            if (features.IndexOf("STARTTLS") != -1)
            {
                // startTlsOffered records whether the server advertised STARTTLS.
                this.startTlsOffered = true;
            }
            else
            {
                this.startTlsOffered = false;
            }

            // pipeliningOffered records whether PIPELINING was advertised. AuthenticateAsync runs
            // after this point.
            if (features.IndexOf("PIPELINING") != -1)
            {
                pipeliningOffered = true;
            }
            else
            {
                pipeliningOffered = false;
            }

            // The match needs "DSN" at the end of a line, so a keyword that merely contains DSN,
            // or DSN as the last line with no line break after it, does not set dsnOffered.
            if (features.IndexOf("DSN\r\n") != -1)
            {
                dsnOffered = true;
            }
            else
            {
                dsnOffered = false;
                // When the server does not advertise DSN, a requested delivery notification fails
                // the session unless IgnoreDeliveryNotificationError is set. With that flag set,
                // sending goes on and dsnOffered stays false.
                if (server.DeliveryNotification != DeliveryNotify.None && server.IgnoreDeliveryNotificationError == false)
                {
                    throw new MailOperationException("500", "No supported DSN marshal found - Server does not support DeliveryNotification!")
                    {
                        Context = conversation.ToString(),
                        Response = currentServer.Copy(),
                        Reference = currentCommand
                    };
                }
            }
            // Authentication runs only after the feature flags are set, and it gets the
            // upper-cased reply.
            await AuthenticateAsync(server, authenticate, features);
            return features;
        }

        /// <summary>
        /// Does nothing when authentication is not requested or when the user name or password is
        /// empty. Whatever the path, it returns the reply it was given unchanged.
        /// </summary>
        private async Task<string> AuthenticateAsync(ServerProfile server, bool authenticate, string reply)
        {
            if (!authenticate || server.User.Length == 0 || server.Password.Length == 0)
            {
                return reply;
            }

            string strReceived = reply;
            // The trailing space keeps an "AUTH=" line from matching. The reply was upper-cased by
            // the caller, so this also finds "auth ".
            int authPos = strReceived.IndexOf("AUTH ");
            AuthType authType = server.AuthType;

            // With no AUTH line, AuthAuto cannot choose and throws. An explicit AuthType goes
            // ahead anyway and uses its own mechanism.
            if (authPos == -1)
            {
                if (authType == AuthType.AuthAuto)
                {
                    throw new MailOperationException("500", "No supported authentication marshal found!")
                    {
                        Context = conversation.ToString(),
                        Response = currentServer.Copy(),
                        Reference = currentCommand
                    };
                }

            }
            else
            {
                // Cuts the text down to the AUTH line so that mechanism names on other lines are
                // ignored. For example, "250-AUTH LOGIN PLAIN\r\n250 DSN" becomes "AUTH LOGIN
                // PLAIN\r".
                strReceived = strReceived.Substring(authPos);
                int lineEnd = strReceived.IndexOf('\n');
                if (lineEnd != -1)
                {
                    strReceived = strReceived.Substring(0, lineEnd);
                }
            }

            // In auto mode the first listed match wins, in the order LOGIN, CRAM-MD5, NTLM, PLAIN,
            // MSN, XOAUTH2. So "AUTH PLAIN LOGIN" selects LOGIN.
            if (authType == AuthType.AuthAuto)
            {
                if (strReceived.IndexOf("LOGIN") != -1)
                {
                    authType = AuthType.AuthLogin;
                }
                else if (strReceived.IndexOf("CRAM-MD5") != -1)
                {
                    authType = AuthType.AuthCRAM5;
                }
                else if (strReceived.IndexOf("NTLM") != -1)
                {
                    authType = AuthType.AuthNTLM;
                }
                else if (strReceived.IndexOf("PLAIN") != -1)
                {
                    authType = AuthType.AuthPlain;
                }
                else if (strReceived.IndexOf("MSN") != -1)
                {
                    authType = AuthType.AuthMSN;
                }
                else if (strReceived.IndexOf("XOAUTH2") != -1)
                {
                    // For XOAUTH2, server.Password is handed to AuthXOAuth2Async in the password
                    // slot.
                    authType = AuthType.XOAUTH2;
                }
                else
                {
                    throw new MailOperationException("500", "No supported authentication marshal found!");
                }
            }

            string user = server.User;
            string password = server.Password;

            switch (authType)
            {
                //PLAIN
                case AuthType.AuthPlain:
                    await AuthPlainAsync(user, password);
                    break;

                case AuthType.AuthCRAM5:
                    //CRAM-MD5 authentication
                    await AuthCramMd5Async(user, password);
                    break;

                case AuthType.AuthLogin:
                    await AuthLoginAsync(user, password);
                    break;
                // NTLM and MSN always throw here, whether they were chosen automatically or set in
                // the profile.
                case AuthType.AuthNTLM:
                    throw new MailOperationException("500", "No supported authentication marshal found - NTLM!");
                case AuthType.AuthMSN:
                    throw new MailOperationException("500", "No supported authentication marshal found - MSN!");
                case AuthType.XOAUTH2:
                    await AuthXOAuth2Async(user, password);
                    break;
                // Any other AuthType sends no authentication command, and the Authorized event
                // below still fires.
                default:
                    break;
            }

            StatusEventArgs args;
            // Authorized is raised only after the chosen exchange returns without throwing.
            EventHandler<StatusEventArgs> handler = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref authorizedTokens).InvocationList;
            if (handler != null)
            {
                args = new StatusEventArgs();
                args.Status = "Authorized";
                handler(this, args);
            }

            return reply;
        }

        public IAsyncAction ConnectAsync(ServerProfile server)
        {
            // The WinRT cancellation token is stored in the cancellationToken field before
            // OpenSessionAsync starts, and the returned task becomes the IAsyncAction.
            return AsyncInfo.Run(delegate (CancellationToken token)
            {
                cancellationToken = token;
                return OpenSessionAsync(server);
            });
        }
    }

}
