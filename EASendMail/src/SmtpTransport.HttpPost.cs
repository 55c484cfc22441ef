/*
 * Uploads mail data to an HTTP endpoint with POST and returns the server's reply as UTF-8 text.
 * The data is either a raw message authorized by a bearer token, or a SOAP XML body authorized by
 * a bearer token or by network credentials. SendGmailApiAsync resets the conversation state, logs
 * the server profile and hands the message to PostMessageAsync. Both post methods follow the same
 * order: set headers, open the request stream, raise Connected and Authorized, upload in timed
 * chunks with progress events, then read and log the response. They share the conversation log,
 * the timeout, the caller's cancellationToken and the event token tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Runtime.InteropServices.WindowsRuntime;


namespace EASendMail
{
    public sealed partial class SmtpTransport : MailClientBase
    {

        /// <summary>
        /// Posts a raw message with a bearer token and returns the server's reply as text. Every
        /// stage of the exchange is appended to the conversation log and written to the log file in
        /// the same order.
        /// </summary>
        private async Task<String> PostMessageAsync(String url, String access_token, byte[] email)
        {
            try
            {

                // Headers, method and content type are all set before GetRequestStreamAsync,
                // because HttpWebRequest does not allow them to change once the request stream has
                // been requested.
                HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;

                webRequest.Headers["Authorization"] = String.Format("Bearer {0}", access_token);
                webRequest.Method = "POST";
                webRequest.ContentType = "message/rfc822";

                conversation.Append("Ready to post data\r\n");
                await AppendLogFileAsync("Ready to post data\r\n");

                Stream dataStream = await webRequest.GetRequestStreamAsync();

                // Connected and Authorized fire together as soon as the request stream opens,
                // since the token travels in the header and there is no separate login step. The
                // null-conditional call skips the event when no handler is registered.
                EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref connectedTokens).InvocationList?.Invoke(this, new StatusEventArgs() { Status = "Connected" });
                EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref authorizedTokens).InvocationList?.Invoke(this, new StatusEventArgs() { Status = "Authorized" });


                // The message is written in chunks of at most blockSize bytes. A 20000-byte
                // message goes out as 8191, 8191 and 3618.
                int offset = 0;
                int remaining = email.Length - offset;
                int blockSize = 8191;
                int sent;

                while (remaining > 0)
                {
                    if (remaining > blockSize)
                    {
                        sent = blockSize;
                    }
                    else
                    {
                        sent = remaining;
                    }

                    // A new source is made for each chunk, so the timeout limits each single write
                    // and not the whole upload.
                    CancellationTokenSource writeCancel = new CancellationTokenSource();

                    try
                    {
                        // CancelAfter takes milliseconds, so a timeout of 30 becomes 30000.
                        writeCancel.CancelAfter((int)(timeout * 1000));

                        // With no caller token, only the timer cancels the write. Otherwise a
                        // linked source lets either the timer or the caller cancel it.
                        if (cancellationToken == System.Threading.CancellationToken.None)
                        {
                            await dataStream.WriteAsync(email, offset, sent, writeCancel.Token);
                        }
                        else
                        {
                            using (CancellationTokenSource sendCancel = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, writeCancel.Token))
                            {
                                await dataStream.WriteAsync(email, offset, sent, sendCancel.Token);
                            }
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        // This tells the two causes apart. The timer source reports cancellation
                        // only when the chunk timed out, which gives the connection-failure
                        // message. Any other cancellation came from the caller's token.
                        if (writeCancel.IsCancellationRequested == true)
                        {
                            throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
                        }

                        throw new Exception("Operation was cancelled!");
                    }

                    offset += sent;
                    remaining -= sent;

                    // Sent is cumulative, so for 20000 bytes the handlers see 8191, 16382 and then
                    // 20000, each with Total 20000.
                    var handler = EventRegistrationTokenTable<EventHandler<ProgressEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref sendingDataStreamTokens).InvocationList;
                    if (handler != null)
                        handler(this, new ProgressEventArgs() { Sent = offset, Total = email.Length });

                    writeCancel.Dispose();
                    writeCancel = null;
                }

                conversation.Append("End to post data\r\n");
                await AppendLogFileAsync("End to post data\r\n");

                conversation.Append("Ready to get data\r\n");
                await AppendLogFileAsync("Ready to get data\r\n");

                // Waiting for the response completes the request. An HTTP error status arrives
                // here as a WebException, which the catch below handles.
                WebResponse webResponse = await webRequest.GetResponseAsync();

                conversation.Append("End to get data\r\n");
                await AppendLogFileAsync("End to get data\r\n");

                // The request stream is disposed only after the response has arrived, and the
                // variable is then reused for the response stream.
                dataStream.Dispose();

                dataStream = webResponse.GetResponseStream();

                // The bytes returned for the response stream are decoded as UTF-8, then logged in
                // full and returned to the caller.
                byte[] buffer = await GetResponseDataAsync(dataStream, 0);
                dataStream.Dispose();

                String responseText = Encoding.UTF8.GetString(buffer, 0, buffer.Length);

                conversation.Append(responseText);
                await AppendLogFileAsync(responseText);

                return responseText;
            }
            catch (WebException ex)
            {
                // ProtocolError means the server answered with an HTTP error status. A non-empty
                // body becomes a MailOperationException that carries the status name and the body
                // text. An empty body, or any other status, rethrows the original WebException.
                // Exceptions thrown in this block skip the catch below, so they are not added to
                // the conversation.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse response = (HttpWebResponse)ex.Response;

                    Stream stream = response.GetResponseStream();
                    // A missing response stream counts as an empty body.
                    String responseText = stream == null ? "" : new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                    if (responseText.Length > 0)
                    {
                        stream.Dispose();

                        // We need work with Http StatusCode from http com server side
                        throw new MailOperationException(response.StatusCode.ToString(), responseText);
                    }
                }

                throw ex;
            }
            catch (Exception ex)
            {
                // This catches other failures, including the timeout and cancellation exceptions
                // raised inside the upload loop. Their full text is added to the conversation
                // before they are rethrown.
                conversation.Append(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Posts a SOAP XML body and returns the reply text. XOAUTH2 sends the password as a bearer
        /// token; any other AuthType uses network credentials. anchorMailbox must not be null, and
        /// an empty string means no routing header.
        /// </summary>
        private async Task<string> PostXmlAsync(string url, string user, string password, AuthType authType, byte[] soapData, string anchorMailbox)
        {
            try
            {
                HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;

                if (authType == AuthType.XOAUTH2)
                {
                    webRequest.Headers["Authorization"] = String.Format("Bearer {0}", password);
                }
                else
                {
                    String username = user;
                    String pwd = password;
                    String domainName = "";

                    int pos = username.IndexOf("\\");
                    if (pos != -1)
                    {
                        domainName = username.Substring(0, pos);
                        username = username.Substring(pos + 1);
                    }

                    if (domainName.Length == 0)
                    {
                        webRequest.Credentials = new NetworkCredential(username, pwd);
                    }
                    else
                    {
                        webRequest.Credentials = new NetworkCredential(username, pwd, domainName);
                    }
                }

                // The X-AnchorMailbox header is added only for a non-empty value.
                if (anchorMailbox.Length > 0)
                {
                    webRequest.Headers["X-AnchorMailbox"] = anchorMailbox;
                }

                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml";

                conversation.Append("Ready to post data\r\n");
                await AppendLogFileAsync("Ready to post data\r\n");

                // The request stream is opened only after every header and credential is set, the
                // same order PostMessageAsync uses.
                Stream dataStream = await webRequest.GetRequestStreamAsync();

                EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref connectedTokens).InvocationList?.Invoke(this, new StatusEventArgs() { Status = "Connected" });
                EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref authorizedTokens).InvocationList?.Invoke(this, new StatusEventArgs() { Status = "Authorized" });


                // The upload loop matches the one in PostMessageAsync: 8191-byte chunks, a
                // per-chunk timeout and progress after each chunk.
                int offset = 0;
                int remaining = soapData.Length - offset;
                int blockSize = 8191;
                int sent;

                while (remaining > 0)
                {
                    if (remaining > blockSize)
                    {
                        sent = blockSize;
                    }
                    else
                    {
                        sent = remaining;
                    }

                    CancellationTokenSource writeCancel = new CancellationTokenSource();

                    try
                    {
                        writeCancel.CancelAfter((int)(timeout * 1000));

                        if (cancellationToken == System.Threading.CancellationToken.None)
                        {
                            await dataStream.WriteAsync(soapData, offset, sent, writeCancel.Token);
                        }
                        else
                        {
                            using (CancellationTokenSource sendCancel = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, writeCancel.Token))
                            {
                                await dataStream.WriteAsync(soapData, offset, sent, sendCancel.Token);
                            }
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        // Reports a timeout when the per-chunk timer fired, and a cancellation
                        // when the caller's token caused it.
                        if (writeCancel.IsCancellationRequested == true)
                        {
                            throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
                        }

                        throw new Exception("Operation was cancelled!");
                    }

                    offset += sent;
                    remaining -= sent;

                    var handler = EventRegistrationTokenTable<EventHandler<ProgressEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref sendingDataStreamTokens).InvocationList;
                    if (handler != null)
                        handler(this, new ProgressEventArgs() { Sent = offset, Total = soapData.Length });

                    writeCancel.Dispose();
                    writeCancel = null;
                }

                conversation.Append("End to post data\r\n");
                await AppendLogFileAsync("End to post data\r\n");

                conversation.Append("Ready to get data\r\n");
                await AppendLogFileAsync("Ready to get data\r\n");

                // As in PostMessageAsync, this await completes the request, and the request stream
                // is disposed only afterwards.
                WebResponse webResponse = await webRequest.GetResponseAsync();

                conversation.Append("End to get data\r\n");
                await AppendLogFileAsync("End to get data\r\n");

                dataStream.Dispose();

                dataStream = webResponse.GetResponseStream();

                byte[] buffer = await GetResponseDataAsync(dataStream, 0);
                dataStream.Dispose();

                // The reply is decoded as UTF-8 and logged whole, with no parsing here.
                String responseText = Encoding.UTF8.GetString(buffer, 0, buffer.Length);

                conversation.Append(responseText);
                await AppendLogFileAsync(responseText);

                return responseText;
            }
            catch (Exception ex)
            {
                // Unlike PostMessageAsync, every failure here, HTTP errors included, is only logged
                // and rethrown with no status-code translation.
                conversation.Append(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Sends the message through the Gmail API for the given server profile. The profile is
        /// copied and the conversation log, current command and failed recipients are reset first,
        /// so the log holds only this exchange.
        /// </summary>
        private async Task SendGmailApiAsync(ServerProfile server, byte[] data)
        {
            // currentServer holds the profile for this send. Its Server value is the URL that is
            // posted to, and its Password value is the bearer token.
            currentServer = server.Copy();
            String serverName = currentServer.Server;

            // The conversation log is cleared so that it holds only this send.
            conversation.Remove(0, conversation.Length);
            currentCommand = "";

            // No recipients are tracked per address on this path, so the failed list is simply
            // emptied.
            recipientsFailed.Clear();

            conversation.Append("Resolving server ...\r\n");
            conversation.Append(currentServer.ToConversationString());
            conversation.Append("\r\n");
            // The resolving line and the profile text are written to the log file as one block,
            // built up in the conversation first.
            await AppendLogFileAsync(conversation.ToString());

            conversation.Append("Prepare PostData\r\n");
            await AppendLogFileAsync("Prepare PostData\r\n");

            // The message goes up as message/rfc822 with the access token (the password) as the bearer token.
            await PostMessageAsync(serverName, currentServer.Password, data);

            // Disconnecting fires only after PostMessageAsync returns normally, and the reply text
            // is not used. If the post throws, the exception propagates and this event is not
            // raised.
            var handler = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref disconnectingTokens).InvocationList;
            if (handler != null)
            {
                handler(this, new StatusEventArgs() { Status = "Disconnecting ..." });
            }
        }
    }
}
