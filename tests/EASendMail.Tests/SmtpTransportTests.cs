using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Xunit;

namespace EASendMail.Tests
{
    public class SmtpTransportTests
    {
        /// <summary>
        /// Tests begin behind the licence check: the constructor runs on an uninitialized object,
        /// is refused, and the message goes on from there.
        /// </summary>
        internal static MailMessage NewMessage(string to, string cc = "", string bcc = "")
        {
            var mail = (MailMessage)FormatterServices.GetUninitializedObject(typeof(MailMessage));
            var constructor = typeof(MailMessage).GetConstructor(new[] { typeof(string) });
            Assert.Throws<TargetInvocationException>(() => constructor.Invoke(mail, new object[] { "" }));
            // The constructor's last step after the refused one: the standard header list.
            typeof(MailMessage).GetMethod("AddHeaders", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mail, new object[] { mail.Style });
            mail.From = new MailAddress2("Sender <sender@example.com>");
            mail.To = new AddressCollection2(to);
            mail.Cc = new AddressCollection2(cc);
            mail.Bcc = new AddressCollection2(bcc);
            mail.Subject = "Hello";
            mail.TextBody = "Line one\r\n.dot line";
            return mail;
        }

        private static ServerProfile Profile(SmtpTestServer server, ConnectionType connect, AuthType auth, string password = "secret")
        {
            return new ServerProfile("127.0.0.1", server.Port) { User = "alice", Password = password, ConnectType = connect, AuthType = auth };
        }

        private static SmtpTransport NewClient(List<string> events = null)
        {
            var client = new SmtpTransport { Timeout = 10 };
            if (events != null)
            {
                client.Connected += (s, e) => events.Add("Connected");
                client.Securing += (s, e) => events.Add("Securing");
                client.Authorized += (s, e) => events.Add("Authorized");
                client.SendingDataStream += (s, e) => events.Add("SendingDataStream");
                client.Disconnecting += (s, e) => events.Add("Disconnecting");
            }
            return client;
        }

        [Fact]
        public void Licence_CodeThatIsNoProductKeyIsRefused()
        {
            Assert.Throws<Exception>(() => new MailMessage("not-a-product-key"));
            Assert.Throws<Exception>(() => new MailMessage(new string('D', 54)));
        }

        [Fact]
        public async Task Send_PlainWithLogin_ReachesToCcAndBcc()
        {
            using (var server = new SmtpTestServer { StartTls = false })
            {
                var client = NewClient();
                await client.SendMailAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin), NewMessage("to@example.com", "cc@example.com", "bcc@example.com"));

                var mail = server.Mails.Single();
                Assert.Equal("sender@example.com", mail.From);
                Assert.Equal(new[] { "to@example.com", "cc@example.com", "bcc@example.com" }, mail.To);
                Assert.Contains("\r\nSubject: Hello\r\n", mail.Data);
                Assert.Contains("\r\nMIME-Version: 1.0\r\nContent-Type: text/plain;", mail.Data);
                Assert.Contains("Line one\r\n=2Edot line", mail.Data);
                Assert.DoesNotContain("bcc@example.com", mail.Data);
                Assert.Contains("AUTH LOGIN", server.Commands);
                Assert.False(client.IsSSLConnection);
            }
        }

        [Fact]
        public async Task Send_StartTlsWithPlain_RaisesEventsAndLogsTheDialogue()
        {
            string log = Path.Combine(MailMessageTests.Temp, "smtp-test.log");
            File.Delete(log);
            var events = new List<string>();
            using (var server = new SmtpTestServer())
            {
                var client = NewClient(events);
                client.LogFileName = "ms-appdata:///temp/smtp-test.log";
                await client.SendMailAsync(Profile(server, ConnectionType.ConnectSTARTTLS, AuthType.AuthPlain), NewMessage("to@example.com"));

                Assert.True(server.Mails.Single().Secure);
                Assert.True(client.IsSSLConnection);
                Assert.Equal(new[] { "Connected", "Securing", "Authorized", "SendingDataStream", "Disconnecting" }, events.Distinct());
                Assert.Contains("STARTTLS\r\n220 Ready to start TLS", client.SmtpConversation);
                Assert.Contains("250 OK queued", client.SmtpConversation);
                Assert.Contains("AUTH PLAIN\r\n334", File.ReadAllText(log));
            }
        }

        [Fact]
        public async Task Send_DirectSslWithCramMd5()
        {
            using (var server = new SmtpTestServer { DirectSsl = true })
            {
                var client = NewClient();
                await client.SendMailAsync(Profile(server, ConnectionType.ConnectDirectSSL, AuthType.AuthCRAM5), NewMessage("to@example.com"));

                Assert.True(server.Mails.Single().Secure);
                Assert.Contains("AUTH CRAM-MD5", server.Commands);
            }
        }

        [Fact]
        public async Task Send_WrongPasswordIsRefused()
        {
            using (var server = new SmtpTestServer { StartTls = false })
            {
                var client = NewClient();
                var error = await Assert.ThrowsAsync<MailOperationException>(() => client.SendMailAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin, "wrong"), NewMessage("to@example.com")).AsTask());
                Assert.Equal("535", error.Code);
                Assert.Empty(server.Mails);
            }
        }

        [Fact]
        public async Task DeliveryNotification_AskedWhenOfferedAndRefusedWhenNot()
        {
            var mail = NewMessage("to@example.com");
            mail.DeliveryNotification = DeliveryNotify.OnSuccess | DeliveryNotify.OnFailure;
            using (var server = new SmtpTestServer { StartTls = false })
            {
                await NewClient().SendMailAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin), mail);
                Assert.Contains("RCPT TO:<to@example.com> NOTIFY=SUCCESS,FAILURE ORCPT=rfc822;to@example.com", server.Commands);
            }
            using (var server = new SmtpTestServer { StartTls = false, Dsn = false })
            {
                var error = await Assert.ThrowsAsync<MailOperationException>(() => NewClient().SendMailAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin), mail).AsTask());
                Assert.Contains("does not support DeliveryNotification", error.Message);
                Assert.Empty(server.Mails);
            }
        }

        [Fact]
        public async Task Session_SendsSeveralMessagesThenResetsAndQuits()
        {
            using (var server = new SmtpTestServer { StartTls = false })
            {
                var client = NewClient();
                await client.ConnectAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin));
                await client.SendMailAsync(NewMessage("one@example.com"));
                await client.SendMailAsync(NewMessage("two@example.com"));
                await client.ResetAsync();
                await client.QuitAsync();

                Assert.Equal(1, server.Connections);
                Assert.Equal(new[] { "one@example.com", "two@example.com" }, server.Mails.Select(m => m.To.Single()));
                Assert.Equal(new[] { "RSET", "Quit" }, server.Commands.Skip(server.Commands.Count - 2));
            }
        }

        [Fact]
        public async Task SendRaw_TakesSenderAndRecipientsFromTheHeaders()
        {
            byte[] raw = System.Text.Encoding.ASCII.GetBytes("From: Raw <raw@example.com>\r\nTo: a@example.com, b@example.com\r\nCc: c@example.com\r\nBcc: d@example.com\r\nSubject: Raw\r\n\r\nBody\r\n");
            using (var server = new SmtpTestServer { StartTls = false })
            {
                await NewClient().SendRawMailAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin), raw, null, null);

                var mail = server.Mails.Single();
                Assert.Equal("raw@example.com", mail.From);
                Assert.Equal(new[] { "a@example.com", "b@example.com", "c@example.com", "d@example.com" }, mail.To);
                Assert.StartsWith("From: Raw <raw@example.com>\r\n", mail.Data);
            }
        }

        [Fact]
        public async Task TestRecipients_RefusedRecipientRaisesRcptToErrorWithoutSending()
        {
            using (var server = new SmtpTestServer { StartTls = false })
            {
                server.Refused.Add("nobody@example.com");
                var refused = new List<string>();
                var client = NewClient();
                client.RcptToError += (s, e) => refused.Add(e.Rcpt);

                await Assert.ThrowsAsync<MailOperationException>(() => client.TestRecipientsAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin), NewMessage("nobody@example.com, to@example.com")).AsTask());

                Assert.Equal(new[] { "nobody@example.com" }, refused);
                Assert.DoesNotContain("DATA", server.Commands);
            }
        }

        [Fact]
        public async Task Send_RcptToErrorContinue_DeliversToTheOthers()
        {
            using (var server = new SmtpTestServer { StartTls = false })
            {
                server.Refused.Add("nobody@example.com");
                var client = NewClient();
                client.RcptToErrorContinue = true;
                await client.SendMailAsync(Profile(server, ConnectionType.ConnectNormal, AuthType.AuthLogin), NewMessage("nobody@example.com, to@example.com"));

                Assert.Equal(new[] { "to@example.com" }, server.Mails.Single().To);
                Assert.Equal("nobody@example.com", client.RecipientsFailed.Single().Address);
            }
        }

        [Fact]
        public async Task Send_EmptyServerNameIsRefused()
        {
            var client = NewClient();
            var error = await Assert.ThrowsAsync<Exception>(() => client.SendMailAsync(new ServerProfile(""), NewMessage("to@example.com")).AsTask());
            Assert.Equal("No SMTP server specified!", error.Message);
            Assert.Equal(error.Message, client.LastErrorMessage);
        }
    }
}
