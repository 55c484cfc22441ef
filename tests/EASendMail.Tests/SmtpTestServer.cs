using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace EASendMail.Tests
{
    /// <summary>
    /// A small SMTP server on 127.0.0.1 for the tests: EHLO, STARTTLS or direct TLS, AUTH
    /// LOGIN/PLAIN/CRAM-MD5, DSN, MAIL/RCPT/DATA/RSET/QUIT. It records what the client sent.
    /// </summary>
    internal sealed class SmtpTestServer : IDisposable
    {
        public static readonly X509Certificate2 Certificate = MakeCertificate();

        public bool DirectSsl, StartTls = true, Dsn = true;
        public string User = "alice", Password = "secret";
        public readonly HashSet<string> Refused = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Commands = new List<string>();
        public readonly List<Mail> Mails = new List<Mail>();
        public int Connections;

        public sealed class Mail
        {
            public string From;
            public readonly List<string> To = new List<string>();
            public string Data;
            public bool Secure;
        }

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        static SmtpTestServer()
        {
            // The client trusts this test's own certificate and no other untrusted one.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                errors == SslPolicyErrors.None || certificate.GetCertHashString() == Certificate.GetCertHashString();
        }

        public SmtpTestServer()
        {
            listener.Start();
            Task.Run(AcceptAsync);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Dispose() { listener.Stop(); }

        private static X509Certificate2 MakeCertificate()
        {
            var key = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = new byte[] { 1, 2, 3, 4 },
                IssuerName = "CN=127.0.0.1",
                SubjectName = "CN=127.0.0.1",
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddDays(1),
                SubjectPublicKey = key,
                Hash = "SHA256"
            };
            var pkcs12 = new Mono.Security.X509.PKCS12 { Password = "test" };
            pkcs12.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(key)));
            pkcs12.AddPkcs8ShroudedKeyBag(key);
            return new X509Certificate2(pkcs12.GetBytes(), "test");
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                Connections++;
                var session = Task.Run(() => ServeAsync(client));
            }
        }

        private static async Task<Stream> SecureAsync(Stream stream)
        {
            var ssl = new SslStream(stream);
            await ssl.AuthenticateAsServerAsync(Certificate, false, SslProtocols.Tls12, false);
            return ssl;
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                bool secure = DirectSsl;
                if (secure)
                    stream = await SecureAsync(stream);
                var reader = new StreamReader(stream, Encoding.UTF8);
                Func<string, Task> reply = async text =>
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text.EndsWith("\r") ? text : text + "\r\n");
                    await stream.WriteAsync(bytes, 0, bytes.Length);
                };
                Mail mail = new Mail();
                // The greeting's line feed comes in a read of its own, as a slow server may send it.
                await reply("220 127.0.0.1 ESMTP test\r");
                await Task.Delay(50);
                await stream.WriteAsync(new byte[] { 10 }, 0, 1);
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    lock (Commands)
                        Commands.Add(line);
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    string arg = line.Length > verb.Length ? line.Substring(verb.Length + 1) : "";
                    if (verb == "EHLO")
                        await reply("250-127.0.0.1\r\n250-AUTH LOGIN PLAIN CRAM-MD5\r\n" + (StartTls && !secure ? "250-STARTTLS\r\n" : "") + (Dsn ? "250-DSN\r\n" : "") + "250 HELP");
                    else if (verb == "RSET")
                    {
                        mail = new Mail();
                        await reply("250 OK");
                    }
                    else if (verb == "STARTTLS")
                    {
                        await reply("220 Ready to start TLS");
                        stream = await SecureAsync(stream);
                        reader = new StreamReader(stream, Encoding.UTF8);
                        secure = true;
                    }
                    else if (verb == "AUTH")
                        await reply(await AuthenticateAsync(arg, reader, reply) ? "235 2.7.0 Authentication successful" : "535 5.7.8 Authentication credentials invalid");
                    else if (verb == "MAIL")
                    {
                        mail.From = Address(arg);
                        await reply("250 OK");
                    }
                    else if (verb == "RCPT")
                    {
                        string to = Address(arg);
                        if (Refused.Contains(to))
                            await reply("550 5.1.1 <" + to + ">: Recipient address rejected");
                        else
                        {
                            mail.To.Add(to);
                            await reply("250 OK");
                        }
                    }
                    else if (verb == "DATA")
                    {
                        await reply("354 End data with <CR><LF>.<CR><LF>");
                        var data = new StringBuilder();
                        while ((line = await reader.ReadLineAsync()) != "." && line != null)
                            data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                        mail.Data = data.ToString();
                        mail.Secure = secure;
                        lock (Mails)
                            Mails.Add(mail);
                        mail = new Mail();
                        await reply("250 OK queued");
                    }
                    else if (verb == "QUIT")
                    {
                        await reply("221 Bye");
                        return;
                    }
                    else
                        await reply("502 Command not implemented");
                }
            }
        }

        private static string Address(string arg)
        {
            int start = arg.IndexOf('<') + 1;
            return arg.Substring(start, arg.IndexOf('>') - start);
        }

        private async Task<bool> AuthenticateAsync(string arg, StreamReader reader, Func<string, Task> reply)
        {
            string[] parts = arg.Split(' ');
            Func<string, string> decode = text => Encoding.UTF8.GetString(Convert.FromBase64String(text));
            switch (parts[0].ToUpperInvariant())
            {
                case "LOGIN":
                    await reply("334 VXNlcm5hbWU6");
                    string user = decode(await reader.ReadLineAsync());
                    await reply("334 UGFzc3dvcmQ6");
                    return user == User && decode(await reader.ReadLineAsync()) == Password;
                case "PLAIN":
                    await reply("334 ");
                    return decode(await reader.ReadLineAsync()) == "\0" + User + "\0" + Password;
                case "CRAM-MD5":
                    string challenge = "<" + Guid.NewGuid().ToString("N") + "@127.0.0.1>";
                    await reply("334 " + Convert.ToBase64String(Encoding.UTF8.GetBytes(challenge)));
                    string[] answer = decode(await reader.ReadLineAsync()).Split(' ');
                    byte[] digest = new HMACMD5(Encoding.UTF8.GetBytes(Password)).ComputeHash(Encoding.UTF8.GetBytes(challenge));
                    return answer[0] == User && answer[1] == BitConverter.ToString(digest).Replace("-", "").ToLowerInvariant();
            }
            return false;
        }
    }
}
