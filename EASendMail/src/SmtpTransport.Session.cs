/*
 * Builds the bytes of a message for delivery by putting a block of X- control headers in front of
 * the encoded message content. It also builds the SOAP header for Exchange impersonation, appends
 * text to a log file through the Windows storage APIs, and resets an SMTP session with RSET.
 * BuildMessageBytes is static and reads the mailer's SaveCopy flag, the server profile and the
 * message. StartResetAsync clears lastError and stores the token in the shared cancellationToken
 * field before ResetCoreAsync runs. Close and Shutdown both dispose the shared socket field, null
 * it and swallow any exception.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Storage;

namespace EASendMail
{
    public sealed partial class SmtpTransport : MailClientBase
    {
        /// <summary>
        /// The total length is summed first, then each block is copied in a fixed order: X-DK-File,
        /// server data, X-SaveCopy, X-Charset, X-DeliveryNotification, X-Sender, X-Rcpt-To, then
        /// the content. A null server skips validation and server data, and the content is encoded
        /// for SMTP.
        /// </summary>
        private static byte[] BuildMessageBytes(SmtpTransport mailer, ServerProfile server, MailMessage mail)
        {
            if (server != null)
                server.Validate();
            // The X-DK-File header is blanked while the content is encoded, so the encoded body
            // does not carry it. It is then restored on the message and emitted as a separate
            // block at the very front.
            string dkFile = mail.Headers.GetValueOfKey("X-DK-File");
            if (dkFile.Length > 0)
                mail.Headers.ReplaceHeader("X-DK-File", "");
            ProtocolType protocol = ProtocolType.SMTP;
            if (server != null)
                protocol = server.Protocol;
            byte[] content = mail.u_EncodedContent(protocol);
            if (dkFile.Length > 0)
                mail.Headers.ReplaceHeader("X-DK-File", dkFile);
            byte[] dkHeader = null;
            if (dkFile.Length > 0)
                dkHeader = Encoding.GetEncoding(mail.Charset).GetBytes(String.Format("X-DK-File: {0}\r\n", dkFile));
            byte[] serverHeader = null;
            if (server != null)
                serverHeader = GetDeliverData(server);
            byte[] saveCopyHeader = Encoding.UTF8.GetBytes(String.Format("X-SaveCopy:{0}\r\n", mailer.SaveCopy ? "true" : "false"));
            string senderLine = "";
            byte[] senderHeader = null;
            // X-Sender is only added when the message has no non-blank X-Sender of its own. It
            // uses the return path when that has an address, otherwise the From address.
            if (mail.Headers.GetValueOfKey("X-Sender").Trim().Length == 0)
            {
                senderLine = "X-Sender:";
                if (mail.ReturnPath.Address.Length == 0)
                    senderLine += mail.From.ToEncodedString(mail.HeaderEncoding, mail.Charset);
                else
                    senderLine += mail.ReturnPath.ToEncodedString(mail.HeaderEncoding, mail.Charset);
                senderLine += "\r\n";
                senderHeader = Encoding.GetEncoding(mail.Charset).GetBytes(senderLine);
            }
            string charsetLine = String.Format("X-Charset:{0}\r\n", mail.Charset);
            byte[] charsetHeader = Encoding.UTF8.GetBytes(charsetLine);
            // The cast writes the numeric value of the notification setting, not its name.
            string notificationLine = String.Format("X-DeliveryNotification:{0}\r\n", (int)mail.DeliveryNotification);
            byte[] notificationHeader = Encoding.UTF8.GetBytes(notificationLine);
            string recipientLine = "";
            byte[] recipientHeader = null;
            if (mail.Headers.GetValueOfKey("X-Rcpt-To").Trim().Length == 0)
            {
                recipientLine = "X-Rcpt-To:";
                // Inserting a tab after each folded line break keeps a long recipient list inside
                // one header. For example, "a@x,\r\nb@y" becomes "a@x,\r\n\tb@y".
                recipientLine += mail.Recipients.ToEncodedString(mail.HeaderEncoding, mail.Charset).Replace(",\r\n", ",\r\n\t");
                recipientLine += "\r\n";
                recipientHeader = Encoding.GetEncoding(mail.Charset).GetBytes(recipientLine);
            }
            // Only non-null blocks are counted, and the same null checks guard the copies below.
            // The sum and the copies must stay in step, or BlockCopy overruns the buffer or leaves
            // trailing zero bytes.
            int headerLength = 0;
            if (dkHeader != null)
                headerLength += dkHeader.Length;
            if (serverHeader != null)
                headerLength += serverHeader.Length;
            headerLength += saveCopyHeader.Length;
            headerLength += charsetHeader.Length;
            headerLength += notificationHeader.Length;
            if (senderHeader != null)
                headerLength += senderHeader.Length;
            if (recipientHeader != null)
                headerLength += recipientHeader.Length;
            byte[] result = new byte[headerLength + content.Length];
            int offset = 0;
            if (dkHeader != null)
            {
                Buffer.BlockCopy(dkHeader, 0, result, offset, dkHeader.Length);
                offset += dkHeader.Length;
            }
            if (serverHeader != null)
            {
                Buffer.BlockCopy(serverHeader, 0, result, offset, serverHeader.Length);
                offset += serverHeader.Length;
            }
            Buffer.BlockCopy(saveCopyHeader, 0, result, offset, saveCopyHeader.Length);
            offset += saveCopyHeader.Length;
            Buffer.BlockCopy(charsetHeader, 0, result, offset, charsetHeader.Length);
            offset += charsetHeader.Length;
            Buffer.BlockCopy(notificationHeader, 0, result, offset, notificationHeader.Length);
            offset += notificationHeader.Length;
            if (senderHeader != null)
            {
                Buffer.BlockCopy(senderHeader, 0, result, offset, senderHeader.Length);
                offset += senderHeader.Length;
            }
            if (recipientHeader != null)
            {
                Buffer.BlockCopy(recipientHeader, 0, result, offset, recipientHeader.Length);
                offset += recipientHeader.Length;
            }
            Buffer.BlockCopy(content, 0, result, offset, content.Length);
            return result;
        }
        /// <summary>
        /// The user value is written back through the ref parameter. With XOAUTH2 and no configured
        /// impersonated user, it falls back to server.User only when the token payload has neither
        /// a upn nor a unique_name. When user stays empty, the header holds only
        /// RequestServerVersion.
        /// </summary>
        private string BuildImpersonationHeader(ServerProfile server, ref string user)
        {
            StringBuilder header = new StringBuilder();
            header.Append("<s:Header><t:RequestServerVersion Version=\"Exchange2007_SP1\"/>");
            user = server.EWSImpersonatedUser ?? "";
            if (user.Length == 0 && server.AuthType == AuthType.XOAUTH2)
            {
                string payload = JsonParser.DecodeJwtPlayload(server.Password);
                string upn = JsonParser.GetJsonValue(payload, "upn").Trim("\" \t\n".ToCharArray());
                string uniqueName = JsonParser.GetJsonValue(payload, "unique_name").Trim("\" \t\n".ToCharArray());
                if (upn.Length == 0 && uniqueName.Length == 0)
                    user = server.User;
            }
            if (user.Length > 0)
            {
                header.Append("<t:ExchangeImpersonation>");
                header.Append("<t:ConnectingSID>");
                // Spaces, tabs and angle brackets are trimmed from the ends, so "<a@x>" is written
                // as "a@x".
                header.Append(String.Format("<t:PrincipalName>{0}</t:PrincipalName>", user.Trim(" \t<>".ToCharArray())));
                header.Append("</t:ConnectingSID>");
                header.Append("</t:ExchangeImpersonation>");
            }
            header.Append("</s:Header>");
            return header.ToString();
        }
        /// <summary>
        /// Does nothing when logFileName is null or empty. Every failure is swallowed, so logging
        /// never stops the caller.
        /// </summary>
        private async Task AppendLogFileAsync(string content)
        {
            if (logFileName == null || logFileName.Length == 0)
                return;
            try
            {
                string path = ResolvePath(logFileName);
                // The path is split at the last slash or backslash. A path with neither separator
                // gives -1 here, which makes Substring throw, and the catch absorbs it so nothing
                // is written.
                int pos = path.LastIndexOfAny("\\/".ToCharArray());
                string folderPath = path.Substring(0, pos);
                string fileName = path.Substring(pos + 1);
                StorageFolder folder = await StorageFolder.GetFolderFromPathAsync(folderPath);
                // OpenIfExists lets repeated calls append to the same file instead of replacing
                // it.
                StorageFile file = await folder.CreateFileAsync(fileName, CreationCollisionOption.OpenIfExists);
                await FileIO.AppendTextAsync(file, content, Windows.Storage.Streams.UnicodeEncoding.Utf8);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Sends RSET and reads one reply. A code not starting with '2' throws an exception
        /// carrying the conversation so far, a copy of the current server and the command sent.
        /// </summary>
        private async Task ResetCoreAsync()
        {
            try
            {
                // The command is kept in currentCommand so the exception can report it as
                // Reference.
                currentCommand = "RSET\r\n";
                await SendStringAsync(currentCommand);
                string code = "", text = "";
                SmtpResponse response = await GetSmtpResponse();
                code = response.Code;
                text = response.Text;
                // An empty code makes this index throw. The catch below records that failure like
                // any other.
                if (code[0] != '2')
                    throw new MailOperationException(code, text)
                    {
                        Context = conversation.ToString(),
                        Response = currentServer.Copy(),
                        Reference = currentCommand
                    };
            }
            catch (Exception ex)
            {
                // The message is stored in lastError before the exception is passed on to the
                // caller.
                lastError = ex.Message;
                throw ex;
            }
        }
        /// <summary>
        /// Disposing and then nulling the field makes repeated calls do nothing. Exceptions from
        /// Dispose are ignored.
        /// </summary>
        public void Close()
        {
            try
            {
                if (socket != null)
                {
                    socket.Dispose();
                    socket = null;
                }
            }
            catch (Exception)
            {

            }
        }

        public void Shutdown()
        {
            try
            {
                if (socket != null)
                {
                    socket.Dispose();
                    socket = null;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// lastError is cleared, so after the reset it holds only an error from this reset.
        /// </summary>
        private Task StartResetAsync(CancellationToken token)
        {
            this.lastError = "";
            cancellationToken = token;
            return ResetCoreAsync();
        }
        private Task StartQuitAsync(CancellationToken token)
        {
            // Any token stored by an earlier call is replaced with None before quitting.
            cancellationToken = CancellationToken.None;
            return QuitCoreAsync();
        }
        public int Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }
        /// <summary>
        /// Code and Text start as empty strings rather than null.
        /// </summary>
        private class SmtpResponse
        {
            public string Code = "";
            public string Text = "";
        }
    }
}
