/*
 * Opens an SMTP session and checks the replies the server sends back. OpenSessionAsync refuses the
 * two Exchange protocols and stores the profile's Copy in currentServer. It resets the per-session
 * flags and connects the socket. It then runs a plain, direct-TLS or STARTTLS handshake, depending
 * on the connect type, and each path ends by sending hello. ReadPipelinedRepliesAsync parses one
 * batch of replies to MAIL FROM, each RCPT TO and DATA, and records rejected recipients in
 * recipientsFailed. CheckResponseAsync reads a single reply. Both throw MailOperationException
 * carrying the conversation transcript and currentServer.
 */
namespace EASendMail
{
    using System;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Threading;
    using System.Threading.Tasks;
    using Windows.Networking;
    using Windows.Networking.Sockets;

    public sealed partial class SmtpTransport : MailClientBase
    {
        /// <summary>
        /// Must run before any mail command, because it sets the socket, currentServer and the TLS
        /// state that later calls read.
        /// </summary>
        private async Task OpenSessionAsync(ServerProfile server)
        {
            try
            {
                // The protocol defaults to SMTP. Only the EWS and WebDav protocols are refused
                // here.
                ProtocolType protocol = ProtocolType.SMTP;
                if (server != null)
                {
                    protocol = server.Protocol;
                }
                if (protocol == ProtocolType.ExchangeEWS)
                {
                    throw new Exception("Exchange Web Service does not support this method!");
                }
                if (protocol == ProtocolType.ExchangeWebDav)
                {
                    throw new Exception("Exchange WebDav does not support this method!");
                }

                // Later steps read and change this stored profile, for example by setting EHLO, so
                // the hello calls and error reports all see the same settings.
                currentServer = server.Copy();
                // These flags are cleared before connecting so nothing from an earlier session
                // decides this one. startTlsOffered is read after the EHLO exchange.
                sendingData = false;
                isSslConnection = false;
                startTlsOffered = false;
                await InternalConnect(currentServer.Server, currentServer.Port);

                // Upgrades the open socket to TLS 1.2 against the configured host name. It first
                // raises the securing event with the status "Securing ...", and it bounds the
                // upgrade by the timeout and by any caller token.
                async Task SecureAsync()
                {
                    EventHandler<StatusEventArgs> securing = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>
                        .GetOrCreateEventRegistrationTokenTable(ref securingTokens).InvocationList;
                    if (securing != null)
                    {
                        StatusEventArgs args = new StatusEventArgs();
                        args.Status = "Securing ...";
                        securing(this, args);
                    }

                    CancellationTokenSource timeoutSource = new CancellationTokenSource();
                    try
                    {
                        // timeout is in seconds and CancelAfter takes milliseconds, so a timeout
                        // of 30 gives 30000 ms.
                        timeoutSource.CancelAfter(timeout * 1000);
                        // With no caller token, only the timer can cancel. Otherwise a linked
                        // source cancels when either the caller or the timer fires.
                        if (cancellationToken == CancellationToken.None)
                        {
                            await socket.UpgradeToSslAsync(SocketProtectionLevel.Tls12, new HostName(currentServer.Server))
                                .AsTask(timeoutSource.Token);
                        }
                        else
                        {
                            CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutSource.Token);
                            await socket.UpgradeToSslAsync(SocketProtectionLevel.Tls12, new HostName(currentServer.Server))
                                .AsTask(linkedSource.Token);
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        // Both sources end in the same TaskCanceledException, so the timer's state
                        // decides the message. If the timer fired, a timeout error is reported;
                        // otherwise the caller cancelled.
                        if (timeoutSource.IsCancellationRequested)
                        {
                            throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
                        }
                        throw new Exception("Operation was cancelled!");
                    }
                }

                ConnectionType connectType = currentServer.ConnectType;
                // Plain connection: read the greeting, send hello and stop, with no TLS.
                if (connectType == ConnectionType.ConnectNormal)
                {
                    await CheckResponseAsync();
                    await SendHelloAsync(currentServer, true);
                    return;
                }

                if (connectType == ConnectionType.ConnectSSLAuto)
                {
                    // Auto mode picks by port. Port 25 or 587 uses STARTTLS on the plain
                    // connection; any other port, such as 465, gets TLS at once.
                    connectType = (currentServer.Port == 25 || currentServer.Port == 587)
                        ? ConnectionType.ConnectSTARTTLS
                        : ConnectionType.ConnectDirectSSL;
                }

                if (connectType == ConnectionType.ConnectDirectSSL)
                {
                    // In direct mode TLS is set up before the greeting is read, so even the
                    // greeting arrives encrypted.
                    await SecureAsync();
                    isSslConnection = true;
                    await CheckResponseAsync();
                    await SendHelloAsync(currentServer, true);
                }
                else if (connectType == ConnectionType.ConnectSTARTTLS || connectType == ConnectionType.ConnectTryTLS)
                {
                    await CheckResponseAsync();
                    // EHLO is forced because servers list the STARTTLS extension only in the EHLO
                    // reply.
                    currentServer.EHLO = true;
                    string reply = await SendHelloAsync(currentServer, false);
                    // TryTLS falls back to authenticating over the plain link when STARTTLS isn't
                    // offered. STARTTLS mode sends the command anyway and lets the server's reply
                    // decide.
                    if (!startTlsOffered && connectType == ConnectionType.ConnectTryTLS)
                    {
                        await AuthenticateAsync(currentServer, true, reply);
                        return;
                    }

                    currentCommand = "STARTTLS\r\n";
                    await SendStringAsync(currentCommand);
                    SmtpResponse response = await GetSmtpResponse();
                    string code = response.Code;
                    string text = response.Text;
                    // Any reply not in the 2xx range, such as 454, ends the session with an error
                    // instead of continuing unencrypted.
                    if (code[0] != '2')
                    {
                        throw new MailOperationException(code, text)
                        {
                            Context = conversation.ToString(),
                            Response = currentServer.Copy(),
                            Reference = currentCommand
                        };
                    }

                    await SecureAsync();
                    isSslConnection = true;
                    // Hello is sent again after the upgrade, since the client must discard what it
                    // learned before TLS.
                    await SendHelloAsync(currentServer, true);
                }
            }
            catch (Exception ex)
            {
                // The message is kept in lastError before the exception is thrown on to the
                // caller.
                lastError = ex.Message;
                throw ex;
            }
        }

        /// <summary>
        /// Expects recipients.Count + 2 replies in this order: MAIL FROM, one per recipient, then
        /// DATA. For 3 recipients it reads 5 lines: index 0 is MAIL FROM, 1 to 3 are RCPT TO and 4
        /// is DATA.
        /// </summary>
        private async Task ReadPipelinedRepliesAsync(AddressCollection2 recipients, MailAddress2 sender)
        {
            string text = "";
            string[] lines = null;
            bool firstLineChecked = false;
            do
            {
                // Reads accumulate in text and are split again on each pass. Empty entries are
                // dropped, so the count covers only non-empty lines, and each line keeps its
                // trailing carriage return.
                text += await ReadLineAsync("\n");
                lines = text.Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // The first reply is checked as soon as it arrives, so a rejected MAIL FROM fails
                // without waiting for the rest. The code is the text before the first space,
                // falling back to 500, and the whole buffered text is the reply.
                if (!firstLineChecked)
                {
                    firstLineChecked = true;
                    string firstLine = lines[0];
                    if (firstLine[0] != '2')
                    {
                        int pos = firstLine.IndexOf(" ");
                        string code = "";
                        string reply = "";
                        if (pos == -1)
                        {
                            code = "500";
                        }
                        else
                        {
                            code = firstLine.Substring(0, pos);
                        }
                        if (code.Length == 0)
                        {
                            code = "500";
                        }
                        reply = text;
                        throw new MailOperationException(code, reply)
                        {
                            Context = conversation.ToString(),
                            Response = currentServer.Copy(),
                            Reference = currentCommand
                        };
                    }
                }
            }
            while (lines.Length < recipients.Count + 2);

            // With 3 recipients dataIndex is 4, the reply to DATA.
            int dataIndex = recipients.Count + 1;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                int pos = line.IndexOf(" ");
                string code = "";
                string reply = "";
                // A line with no space can't yield a code, so the whole buffer is reported under
                // 500.
                if (pos == -1)
                {
                    code = "500";
                    reply = text;
                    throw new MailOperationException(code, reply)
                    {
                        Context = conversation.ToString(),
                        Response = currentServer.Copy(),
                        Reference = currentCommand
                    };
                }
                code = line.Substring(0, pos);
                if (code.Length == 0)
                {
                    code = "500";
                    reply = text;
                    throw new MailOperationException(code, reply)
                    {
                        Context = conversation.ToString(),
                        Response = currentServer.Copy(),
                        Reference = currentCommand
                    };
                }
                reply = line;

                // The reply to MAIL FROM is checked again here. Its error Reference is rebuilt
                // from the sender address rather than taken from currentCommand.
                if (i == 0)
                {
                    if (code[0] != '2')
                    {
                        throw new MailOperationException(code, reply)
                        {
                            Context = conversation.ToString(),
                            Response = currentServer.Copy(),
                            Reference = string.Format("MAIL FROM: <{0}>\r\n", sender.Address)
                        };
                    }
                    continue;
                }

                // DATA must get a 3xx reply, normally 354. That ends the loop; any other code
                // throws.
                if (i == dataIndex)
                {
                    if (code[0] == '3')
                    {
                        break;
                    }
                    throw new MailOperationException(code, reply)
                    {
                        Context = conversation.ToString(),
                        Response = currentServer.Copy(),
                        Reference = "DATA"
                    };
                }

                if (code[0] != '2')
                {
                    MailAddress2 recipient = recipients[i - 1];
                    MailAddress2 failedRecipient = recipient.Copy();
                    MailOperationException error = new MailOperationException(code, reply);
                    error.Context = conversation.ToString();
                    error.Response = currentServer.Copy();
                    error.Reference = currentCommand;
                    failedRecipient.Tag = error;
                    recipientsFailed.Add(failedRecipient);

                    EventHandler<RecipientEventArgs> rcptToError = EventRegistrationTokenTable<EventHandler<RecipientEventArgs>>
                        .GetOrCreateEventRegistrationTokenTable(ref rcptToErrorTokens).InvocationList;
                    if (rcptToError != null)
                    {
                        RecipientEventArgs args = new RecipientEventArgs();
                        args.Error = reply;
                        args.Rcpt = recipient.Address;
                        // Handlers start from rcptToErrorContinue and can change SendNext. If it
                        // comes back false, the send stops with this recipient's error.
                        args.SendNext = rcptToErrorContinue;
                        rcptToError(this, args);
                        if (!args.SendNext)
                        {
                            throw error;
                        }
                    }
                    else if (!rcptToErrorContinue)
                    {
                        throw error;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one reply, such as the greeting, and accepts only a 2xx code. The error's
        /// Reference is the last command sent.
        /// </summary>
        private async Task CheckResponseAsync()
        {
            SmtpResponse response = await GetSmtpResponse();
            string code = response.Code;
            string text = response.Text;
            if (code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = conversation.ToString(),
                    Response = currentServer.Copy(),
                    Reference = currentCommand
                };
            }
        }
    }
}
