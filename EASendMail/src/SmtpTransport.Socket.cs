/*
 * Carries an SMTP session over a Windows Runtime StreamSocket: it connects, sends commands and
 * message bodies, and reads replies. Reads go through ReadDataAsync, which loads one chunk of up
 * to 8192 bytes; ReadLineAsync repeats it until the received text ends with the terminator, and
 * GetSmtpResponse builds multi-line replies on top of that. Sends go through SendPayloadAsync,
 * which SendStringAsync uses for commands and SendBytesAsync uses for body chunks. Each socket
 * step is bounded by timeout seconds and the shared cancellationToken. InternalConnect must run
 * first, because it closes any earlier socket, clears conversation and creates the socket the
 * other methods use.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace EASendMail
{
    public sealed partial class SmtpTransport
    {
        /// <summary>
        /// Reads one SMTP reply, which may span several lines such as "250-first" and "250 last".
        /// It returns on the first line whose code is followed by a space or ends the line, with
        /// Code taken from that line and Text holding every line read so far.
        /// </summary>
        async Task<SmtpResponse> GetSmtpResponse()
        {
            SmtpResponse response = new SmtpResponse();
            // strResp keeps every byte of text received for this reply across loop passes, so the
            // returned Text holds the whole multi-line reply.
            string strResp = "";

            while (true)
            {
                string strPending = strResp;
                // One ReadLineAsync call may bring back several complete lines at once, because it
                // only stops when a received chunk ends with "\n".
                strResp = strPending + await ReadLineAsync("\n");
                string[] arrResp = strResp.Split("\n".ToCharArray());

                // Lines from earlier passes are scanned again, but each of them had '-' as its
                // first separator, so they are skipped again and only new lines can end the loop.
                foreach (string strLine in arrResp)
                {
                    string strNewLine = strLine.Trim("\r\n".ToCharArray());
                    if (strNewLine.Length == 0)
                    {
                        continue;
                    }
                    // A bare three-digit code is a last line with no text.
                    if (strNewLine.Length == 3)
                    {
                        // For example, "250" becomes "250 ", so the space is found at index 3 and
                        // Code becomes "250".
                        strNewLine += " ";
                    }
                    // Whichever of '-' or ' ' comes first decides: in "250-SIZE 1000" the '-' at
                    // index 3 marks a continuation line, and in "250 OK" the space marks the last
                    // line.
                    int index = strNewLine.IndexOfAny("- ".ToCharArray());
                    if (index == -1)
                    {
                        // A line with neither separator, such as "hello", ends the read with code
                        // 500 and the raw text.
                        response.Code = "500";
                        response.Text = strResp;
                        return response;
                    }

                    if (strNewLine[index] == ' ')
                    {
                        response.Code = strNewLine.Substring(0, index);
                        // A line that starts with a space gives index 0 and an empty code, which
                        // is reported as 500.
                        if (response.Code.Length == 0)
                        {
                            response.Code = "500";
                        }
                        response.Text = strResp;
                        return response;
                    }
                }
            }
        }

        async Task<string> ReadLineAsync(string terminator)
        {
            StringBuilder accumulator = new StringBuilder();

            while (true)
            {
                byte[] buffer = await ReadDataAsync();
                string text = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                accumulator.Append(text);

                // Only the tail of the latest chunk is checked, so a "\n" in the middle of a chunk
                // does not end the read.
                if (text.Length >= terminator.Length &&
                    string.Compare(text.Substring(text.Length - terminator.Length), terminator) == 0)
                {
                    return accumulator.ToString();
                }
            }
        }

        Task SendStringAsync(string command)
        {
            return SendPayloadAsync(Encoding.UTF8.GetBytes(command));
        }

        async Task SendPayloadAsync(byte[] buffer)
        {
            // A null or empty buffer returns without writing or logging anything.
            if (buffer == null || buffer.Length == 0)
            {
                return;
            }

            var writer = new DataWriter();
            writer.WriteBytes(buffer);

            CancellationTokenSource cts = new CancellationTokenSource();
            uint len = 0;

            try
            {
                // timeout is in seconds; for example, 30 gives a 30000 ms timer.
                cts.CancelAfter(timeout * 1000);
                if (cancellationToken == CancellationToken.None)
                {
                    len = await socket.OutputStream.WriteAsync(writer.DetachBuffer()).AsTask(cts.Token);
                }
                else
                {
                    // The linked token cancels the write when either the caller's token or the
                    // timer fires.
                    using (CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token))
                    {
                        len = await socket.OutputStream.WriteAsync(writer.DetachBuffer()).AsTask(linkedCts.Token);
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                // The timer's own source is checked first, so a timeout is reported as a
                // connection failure even if the caller also cancelled.
                if (cts.IsCancellationRequested)
                {
                    throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
                }
                else
                {
                    throw new Exception("Operation was cancelled!");
                }
            }
            cts.Dispose();

            // A write that reports zero bytes is treated as a dropped connection.
            if (len == 0)
            {
                throw new Exception("An existing connection was forcibly closed by the remote host. (Exception from HRESULT: 0x80072746)");
            }

            // Sent data is only echoed to the log and the log file while sendingData is false, so
            // message body chunks are kept out of the session log.
            if (sendingData == false)
            {
                string log = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                conversation.Append(log);
                await AppendLogFileAsync(log);
            }
        }

        async Task<byte[]> ReadDataAsync()
        {
            var reader = new DataReader(socket.InputStream);
            // Partial lets LoadAsync complete with whatever bytes have arrived, up to 8192,
            // instead of waiting for the full count.
            reader.InputStreamOptions = InputStreamOptions.Partial;
            uint len = 0;
            byte[] buffer = null;
            CancellationTokenSource cts = new CancellationTokenSource();

            try
            {
                cts.CancelAfter(timeout * 1000);
                if (cancellationToken == CancellationToken.None)
                {
                    len = await reader.LoadAsync(8192).AsTask(cts.Token);
                }
                else
                {
                    using (CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token))
                    {
                        len = await reader.LoadAsync(8192).AsTask(linkedCts.Token);
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                if (cts.IsCancellationRequested)
                {
                    throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
                }
                else
                {
                    throw new Exception("Operation was cancelled!");
                }
            }
            cts.Dispose();

            // A load of zero bytes means the remote side closed the stream.
            if (len == 0)
            {
                throw new Exception("An existing connection was forcibly closed by the remote host. (Exception from HRESULT: 0x80072746)");
            }

            buffer = new byte[len];
            reader.ReadBytes(buffer);
            // Releases the socket's input stream from this reader, so the next call can attach a
            // new DataReader to the same stream.
            reader.DetachStream();

            // Every received chunk is logged, including server replies during the data phase.
            string log = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            conversation.Append(log);
            await AppendLogFileAsync(log);

            return buffer;
        }

        /// <summary>
        /// Sends the body in chunks of 8191 bytes. While sendingData is true, the last chunk
        /// carries the end-of-data marker and progress is raised after each chunk.
        /// </summary>
        async Task SendBytesAsync(byte[] body)
        {
            int nCurPos = 0;
            int nLeft = body.Length;

            // For example, a 20000-byte body goes out as chunks of 8191, 8191 and 3618 bytes, and
            // the last chunk has the 5 marker bytes appended, making 3623.
            int nChunkSize = 8192 - 1;
            int nPartSize = 0;

            while (nLeft > 0)
            {
                if (nLeft > nChunkSize)
                {
                    nPartSize = nChunkSize;
                }
                else
                {
                    nPartSize = nLeft;
                }

                // nLeft <= nPartSize holds only for the final chunk, so the marker is added once
                // at the end of the body.
                if (sendingData && nLeft <= nPartSize)
                {
                    // append CRLF.CRLF to the message body tail, in the single SMTP command
                    byte[] filler = new byte[] { 13, 10, 46, 13, 10 };
                    byte[] buffer = new byte[nPartSize + 5];
                    Buffer.BlockCopy(body, nCurPos, buffer, 0, nPartSize);
                    Buffer.BlockCopy(filler, 0, buffer, nPartSize, filler.Length);

                    await SendPayloadAsync(buffer);

                    nCurPos = nCurPos + buffer.Length;
                    nLeft = nLeft - buffer.Length;
                    // The marker is logged here because SendPayloadAsync does not log while
                    // sendingData is true.
                    conversation.Append("\r\n.\r\n");
                    await AppendLogFileAsync("\r\n.\r\n");
                }
                else
                {
                    byte[] buffer = new byte[nPartSize];
                    Buffer.BlockCopy(body, nCurPos, buffer, 0, nPartSize);

                    await SendPayloadAsync(buffer);

                    nCurPos = nCurPos + buffer.Length;
                    nLeft = nLeft - buffer.Length;
                }

                if (sendingData)
                {
                    // Only body bytes are counted; the 5 marker bytes are not added to bytesSent.
                    bytesSent = bytesSent + nPartSize;

                    // Progress is capped at bytesTotal, so Sent never reports more than Total.
                    if (bytesSent >= bytesTotal)
                    {
                        bytesSent = bytesTotal;
                    }

                    // Handlers are stored in a token table under sendingDataStreamTokens;
                    // InvocationList is null when no handler is registered.
                    EventHandler<ProgressEventArgs> progressChanged = EventRegistrationTokenTable<EventHandler<ProgressEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref sendingDataStreamTokens).InvocationList;
                    if (progressChanged != null)
                    {
                        ProgressEventArgs args = new ProgressEventArgs();
                        args.Sent = bytesSent;
                        args.Total = bytesTotal;
                        progressChanged(this, args);
                    }
                }
            }
        }

        async Task InternalConnect(string strHostName, int nPort)
        {
            // Releases any earlier socket before a new one is created and assigned.
            Close();

            //Log
            conversation.Remove(0, conversation.Length);
            currentCommand = "";
            recipientsFailed.Clear();

            conversation.Append("Resolving server ...\r\n");
            conversation.Append(currentServer.ToConversationString());
            conversation.Append("\r\n");
            // The resolving header is written to the log file in a single call once it is
            // complete.
            await AppendLogFileAsync(conversation.ToString());

            try
            {
                {
                    string log = string.Format("Create socket stream ...\r\n", Array.Empty<object>());
                    conversation.Append(log);
                    await AppendLogFileAsync(log);
                }
                socket = new Windows.Networking.Sockets.StreamSocket();
            }
            catch (Exception ex)
            {
                // A socket creation error is added to conversation before it is rethrown to the
                // caller.
                string log = string.Format("{0}\r\n", ex.Message);
                conversation.Append(log);

                throw ex;
            }

            var cts = new CancellationTokenSource();
            try
            {
                conversation.Append("Start to connecting ... \r\n");
                await AppendLogFileAsync("Start to connecting ... \r\n");

                {
                    string log = string.Format("{0}, {1}\r\n", strHostName, nPort);
                    conversation.Append(log);
                    await AppendLogFileAsync(log);
                }

                // The timer starts only after the log lines are written, so it bounds just the
                // connect call.
                cts.CancelAfter(timeout * 1000);

                HostName hostName = new HostName(strHostName);

                if (cancellationToken == CancellationToken.None)
                {
                    // The port is passed as a service-name string, as StreamSocket.ConnectAsync
                    // expects.
                    await socket.ConnectAsync(hostName, string.Format("{0}", nPort)).AsTask(cts.Token);
                }
                else
                {
                    CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);
                    await socket.ConnectAsync(hostName, string.Format("{0}", nPort)).AsTask(linkedCts.Token);
                }

                conversation.Append("Connected\r\n\r\n");
                await AppendLogFileAsync("Connected\r\n\r\n");
            }
            catch (TaskCanceledException ex)
            {
                // As with reads and writes, the timer's source decides between a timeout message
                // and a cancellation message.
                if (cts.IsCancellationRequested)
                {
                    throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
                }
                else
                {
                    throw new Exception("Operation was cancelled!");
                }
            }
            catch (Exception ex)
            {
                string log = string.Format("{0}\r\n", ex.Message);
                conversation.Append(log);

                throw ex;
            }

            // Handlers registered under connectedTokens receive "Connected" only after
            // ConnectAsync succeeds; every failure path above throws before this point.
            EventHandler<StatusEventArgs> connectionStatusChanged = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref connectedTokens).InvocationList;

            if (connectionStatusChanged != null)
            {
                StatusEventArgs args = new StatusEventArgs();
                args.Status = "Connected";
                connectionStatusChanged(this, args);
            }
        }

    }
}
