/*
 * Delivers a prepared message in one of three ways: over an open SMTP session as the MAIL FROM,
 * RCPT TO and DATA exchange; as a base64 XML request to a remote queue service; or as a WebDAV
 * upload to a mailbox drafts folder. The SMTP path runs from the context object through
 * SendMessageCoreAsync, which swaps the message's delivery notification onto the server profile,
 * into SendEnvelopeAsync. All paths share instance state: the current server profile, the
 * conversation transcript, the current command, the last error and the sending flag. Each wrapper
 * resets lastError and stores its cancellation token on the owner before the core method starts.
 */
using System;
using System.Net;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace EASendMail
{
    public sealed partial class SmtpTransport : MailClientBase
    {
        /// <summary>
        /// Carries the transport and message so a send can be started later with only a
        /// cancellation token.
        /// </summary>
        private sealed class SendMailContext
        {
            public SmtpTransport Owner;
            public MailMessage Message;

            /// <summary>
            /// The token is kept on the owner instead of being passed on, so the core send and its
            /// helpers read it from that shared field.
            /// </summary>
            internal Task SendMessageAsync(CancellationToken token)
            {
                Owner.lastError = "";
                Owner.cancellationToken = token;
                return Owner.SendMessageCoreAsync(Message);
            }
        }

        /// <summary>
        /// Holds every argument the remote queue post needs, so it can be started later with only a
        /// cancellation token.
        /// </summary>
        private sealed class PostRemoteQueueState
        {
            public SmtpTransport Owner;
            public ServerProfile Account;
            public MailMessage Message;
            public string ServiceUrl;
            public string UserName;
            public string Password;
            public string Instance;

            /// <summary>
            /// Clears the owner's last error and stores the token on it before the post starts, in
            /// the same way as SendMessageAsync.
            /// </summary>
            internal Task PostAsync(CancellationToken token)
            {
                Owner.lastError = "";
                Owner.cancellationToken = token;
                return Owner.PostRemoteQueueCoreAsync(Account, Message, Instance, ServiceUrl, UserName, Password);
            }
        }

        /// <summary>
        /// Sends MAIL FROM, RCPT TO and DATA commands followed by the message data.
        /// </summary>
        private async Task SendEnvelopeAsync(MailAddress2 from, AddressCollection2 recipients, byte[] data)
        {
            // These checks run in order and each writes its text into the conversation transcript
            // before throwing, so the transcript shows why nothing was sent.
            if (socket == null)
            {
                conversation.Append("No active connection!");
                throw new System.Exception("No active connection!");
            }
            if (currentServer == null)
            {
                conversation.Append("No available SMTP connection!");
                throw new System.Exception("No available SMTP connection!");
            }

            if (from == null)
            {
                conversation.Append("From address is null!");
                throw new System.Exception("From address is null!");
            }

            if (recipients == null)
            {
                conversation.Append("Recipients address is null!");
                throw new System.Exception("Recipients address is null!");
            }

            if (recipients.Count == 0)
            {
                conversation.Append("No recipients specified!");
                throw new System.Exception("No recipients specified!");
            }

            string reply = string.Empty;
            string replyMsg = string.Empty;

            // A MailFrom set on the server profile overrides the passed sender, and in that case
            // the sender's Additional text is not sent.
            string _fromString = this.currentServer.MailFrom;

            if (_fromString == null || _fromString.Length == 0)
            {
                // An empty Additional part gives "<a@b>"; otherwise it is appended after a space,
                // as "<a@b> extra".
                _fromString = (from.Additional.Length == 0) ? string.Format("<{0}>", from.Address) : string.Format("<{0}> {1}", from.Address, from.Additional);
            }
            else
            {
                // Trimming '<' and '>' from both ends and wrapping again leaves exactly one pair:
                // "<a@b>" and "a@b" both become "<a@b>".
                _fromString = _fromString.Trim(("<>").ToCharArray());
                _fromString = string.Format("<{0}>", _fromString);
            }

            currentCommand = string.Format("MAIL FROM:{0}\r\n", _fromString);

            await SendStringAsync(currentCommand);

            // The loop condition is false, so the body runs once.
            do
            {
                // With pipelining in use, the MAIL FROM reply is not read here. Commands keep
                // going out and their replies are gathered after DATA.
                if (!this.pipeliningOffered || !this.currentServer.PIPELINING)
                {
                    SmtpResponse ret = await GetSmtpResponse();
                    reply = ret.Code;
                    replyMsg = ret.Text;

                    if (reply[0] != '2')
                    {
                        throw new MailOperationException(reply, replyMsg) { Context = conversation.ToString(), Response = this.currentServer.Copy(), Reference = currentCommand };
                    }
                }

                DeliveryNotify notify = this.currentServer.DeliveryNotification;

                // If the server did not offer DSN and the profile ignores notification errors, no
                // NOTIFY or ORCPT parameters are added to any recipient.
                if (!this.dsnOffered && this.currentServer.IgnoreDeliveryNotificationError)
                {
                    notify = DeliveryNotify.None;
                }

                AddressCollection2 tolist = recipients;
                int successCount = 0;

                for (int i = 0; i < tolist.Count; i++)
                {
                    MailAddress2 address = tolist[i];
                    currentCommand = address.ToRcptToString();

                    // NOTIFY is added only to addresses with no Additional text. Otherwise the
                    // command from ToRcptToString is sent unchanged.
                    if (address.Additional.Length == 0 && notify != DeliveryNotify.None)
                    {
                        string notifyString = "";

                        // NEVER excludes every other flag. Otherwise the flags are joined, for
                        // example OnSuccess|OnFailure gives "SUCCESS,FAILURE," and then
                        // "NOTIFY=SUCCESS,FAILURE" after the trailing comma is trimmed.
                        if ((notify & DeliveryNotify.Never) == DeliveryNotify.Never)
                        {
                            notifyString = "NOTIFY=NEVER";
                        }
                        else
                        {
                            if ((notify & DeliveryNotify.OnSuccess) == DeliveryNotify.OnSuccess)
                            {
                                notifyString = "SUCCESS,";
                            }

                            if ((notify & DeliveryNotify.OnFailure) == DeliveryNotify.OnFailure)
                            {
                                notifyString += "FAILURE,";
                            }

                            if ((notify & DeliveryNotify.Delay) == DeliveryNotify.Delay)
                            {
                                notifyString += "DELAY,";
                            }

                            notifyString = notifyString.TrimEnd(", ".ToCharArray());

                            if (notifyString.Length > 0)
                            {
                                notifyString = "NOTIFY=" + notifyString;
                            }
                        }

                        // If the flags set none of the listed bits, notifyString stays empty and
                        // the plain RCPT TO command is used.
                        if (notifyString.Length > 0)
                        {
                            // ORCPT repeats the address as rfc822 type, e.g. "RCPT TO:<a@b>
                            // NOTIFY=NEVER ORCPT=rfc822;a@b".
                            currentCommand = string.Format("RCPT TO:<{0}> {1} ORCPT=rfc822;{2}\r\n", address.Address, notifyString, address.Address);
                        }
                    }

                    await SendStringAsync(currentCommand);

                    // Replies are read one per command only when pipelining is off or the session
                    // is unauthenticated; otherwise the RCPT replies stay queued and are consumed
                    // by ReadPipelinedRepliesAsync after DATA is sent, so per-recipient failures are not seen
                    // here.
                    if (!this.pipeliningOffered || !this.currentServer.PIPELINING)
                    {
                        SmtpResponse ret = await GetSmtpResponse();
                        reply = ret.Code;
                        replyMsg = ret.Text;

                        if (reply[0] != '2')
                        {
                            // The rejected address is recorded as a copy whose Tag holds the
                            // exception. This happens whether or not sending goes on to the next
                            // recipient.
                            MailAddress2 copyAddress = address.Copy();
                            var ex = new MailOperationException(reply, replyMsg);
                            ex.Context = conversation.ToString();
                            ex.Response = this.currentServer.Copy();
                            ex.Reference = currentCommand;
                            copyAddress.Tag = ex;
                            recipientsFailed.Add(copyAddress);

                            EventHandler<RecipientEventArgs> handler = EventRegistrationTokenTable<EventHandler<RecipientEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref rcptToErrorTokens).InvocationList;

                            // The handler is asked only for recipients that are not the last one.
                            // Its SendNext starts as rcptToErrorContinue, and setting it false
                            // aborts the send with this recipient's error.
                            if (handler != null && i < tolist.Count - 1)
                            {
                                bool sendNext = rcptToErrorContinue;
                                RecipientEventArgs earg = new RecipientEventArgs();
                                earg.Error = replyMsg;
                                earg.Rcpt = address.Address;
                                earg.SendNext = sendNext;
                                handler(this, earg);
                                sendNext = earg.SendNext;
                                if (sendNext == false)
                                {
                                    throw ex;
                                }
                            }
                            else
                            {
                                // With no handler, or for the last recipient, rcptToErrorContinue
                                // alone decides whether the failure ends the send.
                                if (rcptToErrorContinue == false)
                                {
                                    throw ex;
                                }
                            }
                        }
                        else
                        {
                            // Successes are counted only when replies are read per command. The
                            // zero check below is skipped in pipelined mode.
                            successCount++;
                        }
                    }
                }

                if (!this.pipeliningOffered || !this.currentServer.PIPELINING)
                {
                    // If every recipient was rejected but the send continued, this throws using
                    // the last reply. For example, three recipients that all get 550 throw the
                    // third 550.
                    if (successCount == 0)
                    {
                        throw new MailOperationException(reply, replyMsg) { Context = this.conversation.ToString(), Response = this.currentServer.Copy(), Reference = this.currentCommand };
                    }
                }

                // When data is null, only MAIL FROM and RCPT TO are exchanged and no DATA command
                // is sent.
                if (data != null)
                {
                    currentCommand = "DATA\r\n";

                    await SendStringAsync(currentCommand);

                    if (!this.pipeliningOffered || !this.currentServer.PIPELINING)
                    {
                        SmtpResponse ret = await GetSmtpResponse();
                        reply = ret.Code;
                        replyMsg = ret.Text;

                        // Both 2xx and 3xx are accepted. A server normally answers DATA with 354
                        // before the body is sent.
                        bool error = !(reply[0] == '3' || reply[0] == '2');

                        if (error == true)
                        {
                            throw new MailOperationException(reply, replyMsg) { Context = this.conversation.ToString(), Response = this.currentServer.Copy(), Reference = this.currentCommand };
                        }
                    }
                    else
                    {
                        // The queued MAIL FROM and RCPT TO replies, and the DATA reply, are read
                        // here, so pipelined recipient failures surface only after DATA has been
                        // sent.
                        await this.ReadPipelinedRepliesAsync(recipients, from);
                    }

                    // sendingData and the progress counters are set around the body write only;
                    // sendingData is cleared again before the final reply is read.
                    this.sendingData = true;
                    this.bytesSent = 0;
                    this.bytesTotal = data.Length;

                    // Display Content
                    this.currentCommand = (string.Format("[Data Stream: {0}]\r\n", data.Length));
                    // The transcript and log record only the size of the body as "[Data Stream:
                    // n]", never the message bytes.
                    this.conversation.Append(this.currentCommand);

                    await AppendLogFileAsync(this.currentCommand);

                    await SendBytesAsync(data);

                    this.sendingData = false;

                    // This reply to the body is read in both modes and is what accepts or rejects
                    // the message.
                    SmtpResponse replyRet = await GetSmtpResponse();
                    reply = replyRet.Code;
                    replyMsg = replyRet.Text;

                    if (reply[0] != '3' && reply[0] != '2')
                    {
                        throw new MailOperationException(reply, replyMsg) { Context = this.conversation.ToString(), Response = this.currentServer.Copy(), Reference = this.currentCommand };
                    }
                }
            }
            while (false);
        }

        /// <summary>
        /// Sends a message with its own delivery notification setting.
        /// </summary>
        private async Task SendMessageCoreAsync(MailMessage message)
        {
            // The server profile's notification setting is overwritten for the length of this send
            // and put back afterwards on both the success path and the failure path.
            DeliveryNotify savedNotification = DeliveryNotify.None;
            try
            {
                if (currentServer != null)
                {
                    savedNotification = currentServer.DeliveryNotification;
                    currentServer.DeliveryNotification = message.DeliveryNotification;
                }

                // A non-empty ReturnPath address is used as the envelope sender; otherwise the
                // From address is used.
                await SendEnvelopeAsync((message.ReturnPath.Address.Length == 0) ? message.From : message.ReturnPath, message.Recipients, message.EncodedContent);

                if (currentServer != null)
                {
                    currentServer.DeliveryNotification = savedNotification;
                }
            }
            catch (Exception ex)
            {
                if (currentServer != null)
                {
                    currentServer.DeliveryNotification = savedNotification;
                }
                // The failure text is kept in lastError before the original exception is rethrown
                // unchanged.
                lastError = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Posts the encoded message to a remote queue service as an XML request.
        /// </summary>
        private async Task PostRemoteQueueCoreAsync(ServerProfile account, MailMessage message, string instanceName, string serverUrl, string userName, string password)
        {
            string responseText;
            System.Text.StringBuilder bodyBuilder = new System.Text.StringBuilder();
            // The message bytes are built first and then wrapped as base64 in 76-character lines
            // separated by CRLF, inside a QueueRequest XML body.
            byte[] postDataBuffer = BuildMessageBytes(this, account, message);
            bodyBuilder.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            bodyBuilder.Append("<EARequestBody><QueueRequest>");
            // The Instance element is left out entirely when no instance name is given.
            if (instanceName != null)
            {
                bodyBuilder.Append(string.Format("<Instance>{0}</Instance>", instanceName));
            }

            bodyBuilder.Append("<PostData>");

            byte[] base64Content = MailConstants.EncodeBase64Lines(postDataBuffer, 76, "\r\n");
            bodyBuilder.Append(System.Text.Encoding.UTF8.GetString(base64Content, 0, base64Content.Length));

            bodyBuilder.Append("</PostData>");
            bodyBuilder.Append("</QueueRequest></EARequestBody>");
            string postContent = bodyBuilder.ToString();
            // The buffer is replaced with the UTF-8 bytes of the whole XML document, which is what
            // gets posted.
            postDataBuffer = System.Text.Encoding.UTF8.GetBytes(postContent);

            this.sendingData = true;

            responseText = await this.PostXmlAsync(serverUrl, userName, password, AuthType.AuthLogin, postDataBuffer, "");
            this.sendingData = false;

            Windows.Data.Xml.Dom.XmlDocument objDoc = new Windows.Data.Xml.Dom.XmlDocument();

            objDoc.LoadXml(responseText);
            Windows.Data.Xml.Dom.IXmlNode nodeResult = objDoc.DocumentElement;

            Windows.Data.Xml.Dom.IXmlNode nodeTemp = ((Windows.Data.Xml.Dom.IXmlNodeSelector)nodeResult).SelectSingleNode("QueueResponse/ResponseCode");

            // A response with no QueueResponse/ResponseCode node is reported as a generic server
            // error, not as a MailOperationException.
            string code = "NoError";

            if (nodeTemp == null)
            {
                throw new System.Exception("500 server internal error!");
            }
            else
            {
                code = ((Windows.Data.Xml.Dom.IXmlNodeSerializer)nodeTemp).InnerText;
                code = code.Trim(("\r\n \t").ToCharArray());
            }

            // Only the first seven characters are compared, ignoring case, so "noerror" and any
            // code starting with "NoError" count as success.
            if (string.Compare(code, 0, "NoError", 0, "NoError".Length, System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                nodeTemp = ((Windows.Data.Xml.Dom.IXmlNodeSelector)nodeResult).SelectSingleNode("QueueResponse/ResponseMessage");

                // A failing code uses the ResponseMessage text when that node exists, and
                // otherwise "Server Error".
                string error = "Server Error";

                if (nodeTemp != null)
                {
                    error = ((Windows.Data.Xml.Dom.IXmlNodeSerializer)nodeTemp).InnerText;
                }

                throw new MailOperationException(code, error);
            }
        }

        /// <summary>
        /// Uploads the message to the drafts folder of the mailbox and submits it over WebDAV.
        /// </summary>
        private async Task SubmitDavAsync(ServerProfile account, byte[] content)
        {
            // Cookies are cleared and the account is copied into currentServer, so each submission
            // starts without earlier session state.
            cookies = null;
            currentServer = account.Copy();

            // The mailbox name is the Alias, or the User when Alias is empty. Any domain prefix is
            // removed, so "CORP\bob" becomes "bob".
            string user = currentServer.Alias;
            if (user.Length == 0)
            {
                user = currentServer.User;
            }

            int pos = user.IndexOf("\\");
            if (pos != -1)
            {
                user = user.Substring(pos + 1);
            }

            // The running counter goes into the generated name and wraps to 0 once it passes 90.
            string fileName = MailConstants.getMimeBoundary("", QuoteStyle.EASendMailStyle, DateTime.Now.Ticks, attemptCount++);
            if (attemptCount > 90)
            {
                attemptCount = 0;
            }

            // The first character is dropped. The name is then cut so it ends one character before
            // the last '@', or, if there is no '@', the last character is dropped.
            fileName = fileName.Substring(1);
            pos = fileName.LastIndexOf('@');
            if (pos != -1)
            {
                fileName = fileName.Substring(0, pos - 1);
            }
            else
            {
                fileName = fileName.Substring(0, fileName.Length - 1);
            }

            string url = currentServer.Server;
            string folder = account.Drafts;
            if (folder.Length == 0)
            {
                folder = "drafts";
            }

            // A server value with no '/' is expanded to server/exchange/user/folder/name.eml. A
            // value that already has a path is used as given.
            if (url.IndexOf("/") == -1)
            {
                url = string.Concat(new string[] { url, "/exchange/", user, "/", folder, "/", fileName, ".eml" });
            }

            if (string.Compare(url, 0, "http", 0, "http".Length) != 0)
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

            string submissionUrl = url;
            if ((pos = url.IndexOf("/" + user + "/")) != -1)
            {
                submissionUrl = url.Substring(0, pos + user.Length + 2);
                submissionUrl += "##DavMailSubmissionURI##/";
            }

            // The transcript, current command and failed-recipient list are reset, so they
            // describe only this submission.
            conversation.Remove(0, this.conversation.Length);
            currentCommand = "";
            recipientsFailed.Clear();

            conversation.Append("Resolving server ...\r\n");
            conversation.Append(currentServer.ToConversationString());
            conversation.Append("\r\n");

            await AppendLogFileAsync(conversation.ToString());

            conversation.Append("Prepare PUT DATA\r\n");
            await AppendLogFileAsync("Prepare PUT DATA\r\n");

            conversation.Append(url);
            conversation.Append("\r\n");
            await AppendLogFileAsync(url);
            await AppendLogFileAsync("\r\n");

            // The handler comes from the disconnecting event table and is called with
            // "Disconnecting ..." after a successful upload.
            EventHandler<StatusEventArgs> statusHandler = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref disconnectingTokens).InvocationList;

            try
            {
                await this.DavPutMailAsync(url, this.currentServer.User, this.currentServer.Password, content, submissionUrl);

                if (statusHandler != null)
                {
                    StatusEventArgs earg = new StatusEventArgs();
                    earg.Status = "Disconnecting ...";
                    statusHandler(this, earg);
                }

                return;
            }
            catch (System.Net.WebException wex)
            {
                // Only an HTTP 440 response falls through to re-authentication. A WebException
                // without a response, or with any other status, is rethrown.
                var webResp = (System.Net.HttpWebResponse)wex.Response;
                if (webResp == null)
                {
                    throw;
                }

                if ((int)webResp.StatusCode != 440)
                {
                    throw;
                }
            }

            // reauth and request again
            await this.FormBasedAuthenticationAsync(url, account);

            await this.DavPutMailAsync(url, this.currentServer.User, this.currentServer.Password, content, submissionUrl);

            if (statusHandler != null)
            {
                StatusEventArgs earg = new StatusEventArgs();
                earg.Status = "Disconnecting ...";
                statusHandler(this, earg);
            }
        }
    }
}
