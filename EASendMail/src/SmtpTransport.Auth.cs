/*
 * Ends an SMTP session and runs four SMTP authentication exchanges, using the transport's shared
 * send and receive helpers. Each exchange stores its command in currentCommand, sends it with
 * SendStringAsync and reads the reply with GetSmtpResponse. A rejected reply becomes a
 * MailOperationException that carries the conversation log, a copy of currentServer and
 * currentCommand as its reference. The auth methods need an open connection and do not close it.
 * QuitCoreAsync is the only method here that calls Close.
 */
using System;
using System.Text;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;

namespace EASendMail
{
    public sealed partial class SmtpTransport : MailClientBase
    {
        /// <summary>
        /// Raises the disconnecting event, sends Quit and reads the reply. Any error from sending
        /// or reading is swallowed, so Close still runs when the link has already failed.
        /// </summary>
        private async Task QuitCoreAsync()
        {
            // The invocation list is null when no handler is registered, so the status event is
            // raised only if someone subscribed.
            EventHandler<StatusEventArgs> eventHandler = EventRegistrationTokenTable<EventHandler<StatusEventArgs>>.GetOrCreateEventRegistrationTokenTable(ref this.disconnectingTokens).InvocationList;
            if (eventHandler != null)
            {
                StatusEventArgs statusEventArgs = new StatusEventArgs();
                statusEventArgs.Status = "Disconnecting ...";
                eventHandler(this, statusEventArgs);
            }
            this.currentCommand = "Quit\r\n";
            try
            {
                await this.SendStringAsync(this.currentCommand);
                await this.GetSmtpResponse();
            }
            catch (Exception)
            {
            }
            // Runs after the try block whether Quit succeeded or threw.
            this.Close();
        }

        /// <summary>
        /// Sends AUTH PLAIN first and then the credentials as a separate line, so a 3xx or 2xx
        /// reply to the bare command is accepted before the credentials go out.
        /// </summary>
        private async Task AuthPlainAsync(string userName, string password)
        {
            this.currentCommand = "AUTH PLAIN\r\n";
            await this.SendStringAsync(this.currentCommand);
            string code = "";
            string text = "";
            SmtpResponse response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            // Only reply codes starting with 2 or 3 pass; every other code aborts authentication.
            if (code[0] != '3' && code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
            byte[] userBytes = Encoding.UTF8.GetBytes(userName);
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            // The two extra bytes are the zero separators. The leading zero leaves the
            // authorization identity empty. For example, user "a" and password "bc" give the 5
            // bytes 0,'a',0,'b','c'.
            byte[] payload = new byte[userBytes.Length + passwordBytes.Length + 2];
            Buffer.BlockCopy(userBytes, 0, payload, 1, userBytes.Length);
            // The password starts after the leading zero, the user bytes and the second zero. The
            // new array is already zero-filled, so both separators need no explicit write.
            Buffer.BlockCopy(passwordBytes, 0, payload, 1 + userBytes.Length + 1, passwordBytes.Length);
            string encoded = Convert.ToBase64String(payload);
            this.currentCommand = string.Format("{0}\r\n", encoded);
            await this.SendStringAsync(this.currentCommand);
            response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            if (code[0] != '3' && code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
        }

        /// <summary>
        /// Runs a challenge-response login: the server's challenge is keyed with the password, and
        /// only the user name and a hex digest are sent back.
        /// </summary>
        private async Task AuthCramMd5Async(string userName, string password)
        {
            this.currentCommand = "AUTH CRAM-MD5\r\n";
            await this.SendStringAsync(this.currentCommand);
            string code = "";
            string text = "";
            SmtpResponse response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            if (code[0] != '3' && code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
            // The challenge is taken to follow the first space in the reply text. A reply with no
            // space cannot carry one, so it is rejected even when its code was accepted.
            int space = text.IndexOf(' ');
            if (space == -1)
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
            // A challenge that is not valid Base64 makes FromBase64String throw a FormatException
            // rather than a MailOperationException.
            byte[] challenge = Convert.FromBase64String(text.Substring(space + 1).Trim(" \r\n".ToCharArray()));
            byte[] key = Encoding.UTF8.GetBytes(password);
            byte[] digest = new byte[16];
            // HmacMd5 receives the decoded challenge, the UTF-8 password as key and a 16-byte
            // buffer to fill.
            this.HmacMd5(challenge, key, digest);
            StringBuilder stringBuilder = new StringBuilder();
            // Each byte becomes two lowercase hex digits, so 0x0a gives "0a" and the digest
            // becomes 32 characters.
            for (int i = 0; i < digest.Length; i++)
            {
                byte b = digest[i];
                stringBuilder.Append(b.ToString("x2"));
            }
            // The answer is the user name, one space and the hex digest, then Base64-encoded as a
            // single line.
            string answer = string.Format("{0} {1}", userName, stringBuilder.ToString());
            byte[] answerBytes = Encoding.UTF8.GetBytes(answer);
            this.currentCommand = string.Format("{0}\r\n", Convert.ToBase64String(answerBytes));
            await this.SendStringAsync(this.currentCommand);
            response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            if (code[0] != '3' && code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
        }

        /// <summary>
        /// Sends the user and bearer token inline with the AUTH command. Only a 2xx reply counts as
        /// success; a 3xx reply is treated as failure here.
        /// </summary>
        private async Task AuthXOAuth2Async(string userName, string accessToken)
        {
            string userField = string.Format("user={0}", userName);
            // Character code 1 separates the fields and is doubled at the end, giving user=NAME,
            // the separator, auth=Bearer TOKEN and two separators.
            string separator = Convert.ToChar(1).ToString();
            string token = userField + separator + "auth=Bearer " + accessToken + separator + separator;

            byte[] tokenBytes = Encoding.UTF8.GetBytes(token);
            this.currentCommand = string.Format("AUTH XOAUTH2 {0}\r\n", Convert.ToBase64String(tokenBytes));
            await this.SendStringAsync(this.currentCommand);
            string code = "";
            string text = "";
            SmtpResponse response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            if (code[0] != '2')
            {
                // On failure an empty line is sent and one more reply is read. The exception then
                // reports that second reply's code and text, not the first reply's.
                await this.SendStringAsync("\r\n");
                code = "";
                text = "";
                response = await this.GetSmtpResponse();
                code = response.Code;
                text = response.Text;
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
        }

        /// <summary>
        /// Sends AUTH LOGIN, then the user name and the password as separate Base64 lines, and
        /// checks a reply after each of the three sends.
        /// </summary>
        private async Task AuthLoginAsync(string userName, string password)
        {
            this.currentCommand = "AUTH LOGIN\r\n";
            await this.SendStringAsync(this.currentCommand);
            string code = "";
            string text = "";
            SmtpResponse response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            if (code[0] != '3' && code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
            byte[] userBytes = Encoding.UTF8.GetBytes(userName);
            string encodedUser = Convert.ToBase64String(userBytes);
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            // currentCommand is not updated for the user-name line, so an error at this step still
            // reports AUTH LOGIN as its reference.
            await this.SendStringAsync(string.Format("{0}\r\n", encodedUser));
            response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            if (code[0] != '3' && code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
            // The password line becomes currentCommand, so a failure on the final reply reports
            // the encoded password as the exception's reference.
            this.currentCommand = string.Format("{0}\r\n", Convert.ToBase64String(passwordBytes));
            await this.SendStringAsync(this.currentCommand);
            response = await this.GetSmtpResponse();
            code = response.Code;
            text = response.Text;
            if (code[0] != '3' && code[0] != '2')
            {
                throw new MailOperationException(code, text)
                {
                    Context = this.conversation.ToString(),
                    Response = this.currentServer.Copy(),
                    Reference = this.currentCommand
                };
            }
        }
    }
}
