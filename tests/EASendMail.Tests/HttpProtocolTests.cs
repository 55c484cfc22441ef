using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using HttpMailServers;
using Xunit;

namespace EASendMail.Tests
{
    public class HttpProtocolTests
    {
        private static MailMessage NewMessage()
        {
            return SmtpTransportTests.NewMessage("to@example.com, two@example.com", "cc@example.com", "bcc@example.com");
        }

        /// <summary>
        /// Base64url as JWT segments use it: padding '=' dropped, '+' becomes '-' and '/' becomes
        /// '_', so "a+b/==" would become "a-b_".
        /// </summary>
        internal static string Base64Url(string json)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        [Fact]
        public async Task Ews_CreateItemWithBasicSignIn_AndWithAnAppTokenImpersonatingTheUser()
        {
            // Three dot-separated JWT-shaped parts, header, payload and a fixed "sig", with the
            // payload carrying aud and roles claims.
            string appToken = Base64Url("{\"alg\":\"none\"}") + "." + Base64Url("{\"aud\":\"https://outlook.example\",\"roles\":[\"full_access_as_app\"]}") + ".sig";
            using (var server = new HttpMailServer { Token = appToken })
            {
                var client = new SmtpTransport { Timeout = 10 };
                await client.SendMailAsync(new ServerProfile(server.Address) { Protocol = ProtocolType.ExchangeEWS, User = "alice", Password = "secret" }, NewMessage());
                // No impersonated user is set; the Detail assertion below expects the signed-in
                // User to be used for impersonation.
                await client.SendMailAsync(new ServerProfile(server.Address)
                {
                    Protocol = ProtocolType.ExchangeEWS, AuthType = AuthType.XOAUTH2, User = "bob@example.com", Password = appToken, EWSImpersonatedUser = null
                }, NewMessage());

                Assert.Equal(new[] { "alice", "bob@example.com" }, server.Sent.Select(m => m.Mailbox));
                // Bcc is expected among the delivered recipients even though it is not written to
                // the headers.
                Assert.Equal(new[] { "to@example.com", "two@example.com", "cc@example.com", "bcc@example.com" }, server.Sent[0].Recipients);
                Assert.True(server.Sent[0].SavedCopy);
                Assert.Equal("bob@example.com", server.Sent[1].Detail);
                Assert.Contains("Subject: Hello\r\n", server.Sent[1].Mime);
            }
        }

        [Fact]
        public async Task WebDav_PutsTheMessage_PatchesBcc_AndMovesItToTheSubmissionUri()
        {
            using (var server = new HttpMailServer())
            {
                await new SmtpTransport().SendMailAsync(new ServerProfile(server.Address) { Protocol = ProtocolType.ExchangeWebDav, User = "alice", Password = "secret" }, NewMessage());

                Assert.Equal(new[] { "to@example.com", "two@example.com", "cc@example.com", "bcc@example.com" }, server.Sent.Single().Recipients);
                // Put, patch, then move, in that order, with each verb expected twice.
                Assert.Equal(new[] { "PUT", "PUT", "PROPPATCH", "PROPPATCH", "MOVE", "MOVE" }, server.Requests.Select(r => r.Split(' ')[0]));
                Assert.StartsWith("PUT /exchange/alice/drafts/", server.Requests[0]);
            }
        }

        [Fact]
        public async Task WebDav_SignsInThroughTheFormsPageWhenRefusedWith440()
        {
            using (var server = new HttpMailServer { FormsSignIn = true })
            {
                var client = new SmtpTransport();
                // The domain prefix is expected to be dropped: the mailbox asserted below is
                // "alice".
                await client.SendMailAsync(new ServerProfile(server.Address) { Protocol = ProtocolType.ExchangeWebDav, User = @"CORP\alice", Password = "secret" }, NewMessage());

                Assert.Equal("alice", server.Sent.Single().Mailbox);
                // The first request is refused with 440, so the second must be the forms sign-in
                // POST.
                Assert.Equal("POST /exchweb/bin/auth/owaauth.dll", server.Requests[1]);
                Assert.Contains("Try Form-Based Authentication", client.SmtpConversation);
            }
        }

        [Fact]
        public async Task MailApi_PostsTheMessageWithItsBccUnderTheBearerToken()
        {
            using (var server = new HttpMailServer { Token = "ya29.token" })
            {
                var profile = new ServerProfile("http://" + server.Address + "/upload/gmail/v1/users/me/messages/send?uploadType=media")
                {
                    Protocol = ProtocolType.GmailApi, AuthType = AuthType.XOAUTH2, User = "alice@example.com", Password = "expired"
                };
                // The first attempt uses a token the server doesn't accept and must fail with code
                // Unauthorized; the same profile then succeeds with the server's token.
                var error = await Assert.ThrowsAsync<MailOperationException>(() => new SmtpTransport().SendMailAsync(profile, NewMessage()).AsTask());
                Assert.Equal("Unauthorized", error.Code);
                Assert.Contains("UNAUTHENTICATED", error.Message);

                profile.Password = "ya29.token";
                await new SmtpTransport().SendMailAsync(profile, NewMessage());
                Assert.Contains("bcc@example.com", server.Sent.Single().Recipients);
            }
        }

        [Fact]
        public async Task RemoteQueue_PostsTheMessageWithItsDeliveryServerAndRecipients()
        {
            using (var server = new HttpMailServer())
            {
                // The quote in the password checks that it is escaped in the queued text (see the
                // last assertion).
                var smtp = new ServerProfile("smtp.example.com", 587) { User = "relay", Password = "p\"w" };
                MailMessage mail = NewMessage();
                // The combined flags are expected to be written as 6 in the X-DeliveryNotification
                // header.
                mail.DeliveryNotification = DeliveryNotify.OnSuccess | DeliveryNotify.OnFailure;
                await new SmtpTransport().PostToRemoteQueueAsync(smtp, mail, "main", "http://" + server.Address + "/queue", "alice", "secret");

                SentMail queued = server.Sent.Single();
                Assert.Equal("sender@example.com", queued.Mailbox);
                Assert.Equal(new[] { "to@example.com", "two@example.com", "cc@example.com", "bcc@example.com" }, queued.Recipients);
                // Detail holds the queue name, then the delivery server as host:port.
                Assert.Equal("main smtp.example.com:587", queued.Detail);
                Assert.Contains("\r\nX-DeliveryNotification:6\r\n", queued.Mime);
                Assert.Contains("password=\"p\\\"w\";", queued.Mime);
            }
        }
    }
}
