using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace EASendMail.Tests
{
    public class MailMessageTests
    {
        /// <summary>The folder that ms-appdata:///temp/ names point to.</summary>
        internal static readonly string Temp = Path.Combine(Path.GetTempPath(), "ApplicationData", "TempState");

        private static MailMessage NewMessage()
        {
            return SmtpTransportTests.NewMessage("to@example.com");
        }

        /// <summary>Writes a file under ms-appdata:///temp/ and returns that name for it.</summary>
        private static string TempFile(string name, string content)
        {
            string path = Path.Combine(Temp, name);
            // Names may hold subfolders such as "attach/data.json"; File.WriteAllText does not
            // create missing folders.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return "ms-appdata:///temp/" + name;
        }

        private static string Encoded(MailMessage mail, string charset = "utf-8")
        {
            // EncodedContent is bytes; decode them with the mail's charset so non-ASCII text can
            // be compared.
            return Encoding.GetEncoding(charset).GetString(mail.EncodedContent);
        }

        /// <summary>Serves files over HTTP on 127.0.0.1: GET /name answers the file's text, or 404.</summary>
        private sealed class WebFiles : IDisposable
        {
            public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
            public readonly string Url;
            private readonly HttpListener listener = new HttpListener();

            public WebFiles()
            {
                // Binding to port 0 lets the system choose a free port, which is released again so
                // HttpListener can take it.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                // HttpListener only takes prefixes ending in '/', and the tests append file names
                // straight to Url.
                listener.Prefixes.Add(Url);
                listener.Start();
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = await listener.GetContextAsync();
                        string text;
                        // The key is the path without its leading '/'; an unknown name answers 404
                        // with an empty body.
                        context.Response.StatusCode = Files.TryGetValue(context.Request.Url.AbsolutePath.Substring(1), out text) ? 200 : 404;
                        byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }

            public void Dispose() { listener.Close(); }
        }

        [Fact]
        public void Compose_AddressesHeadersAndBothBodiesInTheChosenCharset()
        {
            // The comma inside the quoted display name must not split the address; the second
            // domain is not ASCII.
            var mail = SmtpTransportTests.NewMessage("\"Doe, John\" <john@example.com>, jane@bücher.example", "Carl <carl@example.com>", "hidden@example.com");
            mail.Charset = "iso-8859-1";
            mail.Subject = "Grüße";
            mail.HtmlBody = "<p>Hallo Wörld</p>";
            mail.Priority = MailPriority.High;
            mail.ReadReceipt = true;
            mail.Headers.Add("X-Custom", "value");

            string text = Encoded(mail, "iso-8859-1");
            // bücher.example is expected as punycode xn--bcher-kva.example, the second address is
            // folded onto a tab-led line, and the subject is B-encoded from its iso-8859-1 bytes.
            Assert.Contains("\r\nTo: \"Doe, John\" <john@example.com>,\r\n\t<jane@xn--bcher-kva.example>\r\nCc: Carl <carl@example.com>\r\nSubject: =?iso-8859-1?B?R3L832U=?=\r\n", text);
            // Bcc never appears in the headers.
            Assert.DoesNotContain("hidden@example.com", text);
            // High priority is written as X-Priority 1.
            Assert.Contains("\r\nX-Priority: 1\r\n", text);
            // ReadReceipt is expected to ask for the notice to go to the From address.
            Assert.Contains("\r\nDisposition-Notification-To: Sender <sender@example.com>\r\n", text);
            Assert.Contains("\r\nX-Custom: value\r\n", text);
            Assert.Contains("Content-Type: multipart/alternative;", text);
            // ö is the single iso-8859-1 byte F6, so quoted-printable writes =F6.
            Assert.Contains("charset=\"iso-8859-1\"\r\nContent-Transfer-Encoding: quoted-printable\r\n\r\n<p>Hallo W=F6rld</p>", text);
            // UnicodeAddress keeps the domain as it was given, not the punycode.
            Assert.Equal("jane@bücher.example", mail.To[1].UnicodeAddress);
        }

        [Fact]
        public void Encoding_BodiesAndHeadersFollowTheTransferEncodingsChosen()
        {
            var mail = NewMessage();
            mail.TextBody = new string('a', 80) + " = \n.b";
            // 80 'a' get a soft break "=" after 75; '=' becomes =3D, the space before a line end
            // =20, the newline CRLF, and a line-leading '.' =2E.
            Assert.Contains("\r\n\r\n" + new string('a', 75) + "=\r\naaaaa =3D=20\r\n=2Eb", Encoded(mail));

            mail.TransferEncoding = ContentTransferEncoding.EncodingBase64;
            mail.TextBody = new string('x', 60);
            // 60 bytes give 80 base64 characters, broken into lines of 76, so one CRLF goes in
            // after the 76th.
            Assert.Contains("base64\r\n\r\n" + Convert.ToBase64String(Encoding.ASCII.GetBytes(mail.TextBody)).Insert(76, "\r\n"), Encoded(mail));

            // A part with no transfer encoding set returns its raw bytes; setting Base64 changes
            // EncodedContent.
            var part = new MimePart { UnencodeContent = Encoding.ASCII.GetBytes("part body") };
            Assert.Equal(Encoding.ASCII.GetBytes("part body"), part.EncodedContent);
            part.TransferEncoding = ContentTransferEncoding.EncodingBase64;
            Assert.Equal("cGFydCBib2R5", Encoding.ASCII.GetString(part.EncodedContent));

            mail.TransferEncoding = ContentTransferEncoding.Encoding7bit;
            mail.TextBody = "one\ntwo";
            // A bare \n is written as CRLF in 7bit, and a bare \r likewise in 8bit, where the
            // non-ASCII bytes stay raw.
            Assert.Contains("7bit\r\n\r\none\r\ntwo", Encoded(mail));
            mail.TransferEncoding = ContentTransferEncoding.Encoding8bit;
            mail.TextBody = "Grüße\rdrei";
            Assert.Contains("8bit\r\n\r\nGrüße\r\ndrei", Encoded(mail));

            mail.HeaderEncoding = TransferEncoding.EncodingQuotedPrintable;
            mail.Subject = "Ärger über alles";
            mail.From = new MailAddress2("Zoë, Sender", "zoe@example.com");
            string text = Encoded(mail);
            // In Q encoding spaces become '_' and each UTF-8 byte of a non-ASCII character becomes
            // =XX.
            Assert.Contains("\r\nSubject: =?utf-8?Q?=C3=84rger_=C3=BCber_alles?=\r\n", text);
            // The comma in the display name is encoded as =2C inside the encoded word.
            Assert.Contains("\r\nFrom: =?utf-8?Q?Zo=C3=AB=2C_Sender?= <zoe@example.com>\r\n", text);

            mail.HeaderEncoding = TransferEncoding.EncodingAuto;
            mail.Subject = new string('ä', 40);
            // Auto picks B here; the first encoded word carries 18 'ä' (36 UTF-8 bytes, 48 base64
            // characters), and the next word goes on a tab-led continuation line.
            Assert.Contains("\r\nSubject: =?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(new string('ä', 18))) + "?=\r\n\t=?utf-8?B?", Encoded(mail));
        }

        [Fact]
        public void Parse_DecodesHeadersAndNestedPartsOfAMimeMessage()
        {
            // Whitespace between adjacent encoded words is dropped: "Grüß" + "e aus Köln" gives
            // "Grüße aus Köln".
            string raw = "From: =?utf-8?Q?Zo=C3=AB?= <zoe@example.com>\r\nTo: a@example.com\r\nTo: b@example.com\r\n" +
                "Subject: =?utf-8?B?R3LDvMOf?=\r\n =?utf-8?Q?e_aus_K=C3=B6ln?=\r\nDate: Tue, 3 Mar 2015 10:20:30 +0100\r\nMIME-Version: 1.0\r\n" +
                "DKIM-Signature: v=1; d=example.com\r\nDomainKey-Signature: a=rsa-sha1; d=example.com\r\n" +
                "Content-Type: multipart/mixed; boundary=\"outer\"\r\n\r\n--outer\r\nContent-Type: multipart/mixed; boundary=\"inner\"\r\n\r\n" +
                "--inner\r\nContent-Type: application/pdf; name=\"a.pdf\"\r\nContent-Transfer-Encoding: base64\r\n\r\nJVBERg==\r\n" +
                "--inner\r\nContent-Type: multipart/alternative; boundary=\"alt\"\r\n\r\n" +
                "--alt\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: quoted-printable\r\n\r\nGr=C3=BC=\r\nsse\r\n" +
                "--alt\r\nContent-Type: text/html; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\nPGI+aGk8L2I+\r\n--alt--\r\n--inner--\r\n--outer--\r\n";
            var mail = NewMessage();
            // Every character of the raw text is ASCII, so ASCII bytes carry it unchanged.
            mail.LoadMessage(Encoding.ASCII.GetBytes(raw));

            Assert.Equal("Zoë", mail.From.Name);
            Assert.Equal(new[] { "a@example.com", "b@example.com" }, mail.To.Select(a => a.Address));
            Assert.Equal("Grüße aus Köln", mail.Subject);
            // 10:20:30 at +0100 is 09:20:30 UTC.
            Assert.Equal(new DateTimeOffset(2015, 3, 3, 9, 20, 30, TimeSpan.Zero), mail.Date.ToUniversalTime());
            // The soft break "=\r\n" joins "Gr=C3=BC" and "sse" into "Grüsse".
            Assert.Equal("Grüsse", mail.TextBody);
            Assert.Equal("<b>hi</b>", mail.HtmlBody);
            // The nested parts are flattened: the text and HTML become the bodies, and only the
            // PDF is left as a part.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(mail.MimeParts.Single().UnencodeContent));
            string text = Encoded(mail);
            // After loading, MIME-Version must be written once, not added a second time.
            Assert.Equal(text.IndexOf("MIME-Version:"), text.LastIndexOf("MIME-Version:"));

            mail.LoadMessage(Encoding.ASCII.GetBytes("From: a@example.com\r\nDate: Tue, 3 Mar 2015 10:20:30 CST\r\n\r\nBody\r\n"));
            // CST is read as UTC−6: 10:20:30 becomes 16:20:30 UTC.
            Assert.Equal(new DateTimeOffset(2015, 3, 3, 16, 20, 30, TimeSpan.Zero), mail.Date.ToUniversalTime());
        }

        [Fact]
        public async Task Attachments_FromBytesAFileAndAUrl_OneSaved_ThenRemovedAndCleared()
        {
            using (var web = new WebFiles())
            {
                web.Files["report.csv"] = "a,b\r\n1,2\r\n";
                var mail = NewMessage();
                mail.AddAttachment("notes.txt", Encoding.ASCII.GetBytes("notes"));
                Attachment2 fromFile = await mail.AddAttachmentAsync(TempFile("attach/data.json", "{\"x\":1}"));
                Attachment2 fromUrl = await mail.AddAttachmentAsync(web.Url + "report.csv");

                Assert.Equal(new[] { "notes.txt", "data.json", "report.csv" }, mail.MimeParts.Select(p => p.Name));
                // The content type follows the .json extension, with the name folded onto a
                // tab-led line.
                Assert.Equal("application/json;\r\n\tname=\"data.json\"", fromFile.Headers.GetValueOfKey("Content-Type"));
                Assert.Contains("Content-Disposition: attachment;\r\n\tfilename=\"report.csv\"\r\n\r\n" + Convert.ToBase64String(Encoding.ASCII.GetBytes("a,b\r\n1,2\r\n")), Encoded(mail));

                string saved = Path.Combine(Temp, "attach", "saved.csv");
                // Saving without overwrite refuses an existing file (see the last SaveAs test), so
                // a leftover from an earlier run is removed first.
                File.Delete(saved);
                await fromUrl.SaveAsAsync(saved, false);
                Assert.Equal("a,b\r\n1,2\r\n", File.ReadAllText(saved));

                // The name is matched case-insensitively: "DATA.JSON" removes data.json.
                mail.RemoveAttachment("DATA.JSON");
                Assert.Equal(new[] { "notes.txt", "report.csv" }, mail.MimeParts.Select(p => p.Name));
                mail.ClearAttachments();
                // With no attachments left, the message is expected to have no multipart
                // structure.
                Assert.DoesNotContain("multipart", Encoded(mail));
            }
        }

        [Fact]
        public void Attachments_EmbeddedImageIsRelated_AndAnInvitationBecomesTheCalendarAlternative()
        {
            var mail = NewMessage();
            mail.HtmlBody = "<img src=\"cid:logo1\">";
            mail.AddAttachment("notes.txt", Encoding.ASCII.GetBytes("notes"));
            // A ContentID makes the image an inline part of the related group that the HTML's cid:
            // link points to.
            mail.AddAttachment("logo.png", new byte[] { 137, 80, 78, 71 }).ContentID = "logo1";
            mail.AddAttachment("invite.ics", Encoding.ASCII.GetBytes("BEGIN:VCALENDAR\r\nMETHOD:REQUEST\r\nEND:VCALENDAR\r\n"));

            string text = Encoded(mail);
            Assert.Contains("\r\nContent-Type: multipart/mixed;", text);
            Assert.Contains("Content-Type: image/png;\r\n\tname=\"logo.png\"\r\nContent-Transfer-Encoding: base64\r\nContent-ID: <logo1>\r\nContent-Disposition: inline\r\n", text);
            int related = text.IndexOf("Content-Type: multipart/related;"), alternative = text.IndexOf("Content-Type: multipart/alternative;");
            // related must enclose alternative, so its header comes first; mixed is the outer part
            // because of notes.txt.
            Assert.True(related > 0 && alternative > related);
            // An .ics with METHOD:REQUEST is expected as a text/calendar part carrying
            // method=REQUEST.
            Assert.Contains("Content-Type: text/calendar; charset=utf-8; method=REQUEST\r\nContent-Transfer-Encoding: 7bit\r\n\r\nBEGIN:VCALENDAR", text);
        }

        [Fact]
        public async Task ImportBodies_HtmlWithItsImagesAndStyleSheet_AndText()
        {
            using (var web = new WebFiles())
            {
                web.Files["web.gif"] = "GIF89a";
                TempFile("page/img/local.png", "PNG");
                TempFile("page/site.css", "b { color: red; }");
                // The relative href and src are resolved against the page's own folder under temp.
                string page = TempFile("page/index.html", "<html><head><link rel=\"stylesheet\" href=\"site.css\"></head><body>" +
                    "<img src=\"img/local.png\"><img alt=\"dot\" src=\"data:image/png;base64,iVBORw==\"><img src=\"" + web.Url + "web.gif\"></body></html>");
                var mail = NewMessage();
                await mail.ImportHtmlBodyAsync(page, HtmlImportOptions.ImportLocalPictures | HtmlImportOptions.ImportHttpPictures | HtmlImportOptions.ImportCss);

                // The data: image takes its name from its alt text and its extension from its
                // media type.
                Assert.Equal(new[] { "local.png", "dot.png", "web.gif" }, mail.MimeParts.Select(p => p.Name));
                // iso-8859-1 maps each byte to one character, so the decoded bytes compare as
                // text, including byte 0x89.
                Assert.Equal(new[] { "PNG", "\x89PNG", "GIF89a" }, mail.MimeParts.Select(p => Encoding.GetEncoding("iso-8859-1").GetString(p.UnencodeContent)));
                foreach (IMimePartPtr image in mail.MimeParts)
                    Assert.Contains("src=\"cid:" + image.ContentID + "\"", mail.HtmlBody);
                // The linked stylesheet is expected inlined as a style element.
                Assert.Contains("<style>\r\nb { color: red; }</style>", mail.HtmlBody);
                Assert.Contains("Content-Type: multipart/related;", Encoded(mail));

                await mail.ImportTextBodyAsync(TempFile("page/body.txt", "<p>Plain &nbsp;text</p>"), HtmlOptions.ConvertHtmlToText);
                // Tags are dropped and &nbsp; becomes a space, so two spaces remain.
                Assert.Equal("Plain  text", mail.TextBody);
            }
        }

        [Fact]
        public async Task Eml_SavedAndLoadedBack_UuEncodedPartsRead_ThenReset()
        {
            var mail = SmtpTransportTests.NewMessage("to@example.com", "cc@example.com", "bcc@example.com");
            mail.HtmlBody = "<b>Line one</b>";
            mail.AddAttachment("notes.txt", Encoding.ASCII.GetBytes("notes"));
            // Saving without overwrite would be refused if the file were left from an earlier run.
            File.Delete(Path.Combine(Temp, "saved.eml"));
            await mail.SaveAsAsync("ms-appdata:///temp/saved.eml", false);

            var loaded = NewMessage();
            // A plain host path is given here, not an ms-appdata URI.
            await loaded.LoadMessageAsync(Path.Combine(Temp, "saved.eml"));
            Assert.Equal("Sender <sender@example.com>", loaded.From.ToString());
            // Bcc is expected back among Recipients after the save and load.
            Assert.Equal(new[] { "to@example.com", "cc@example.com", "bcc@example.com" }, loaded.Recipients.Select(a => a.Address));
            Assert.Equal("Hello", loaded.Subject);
            Assert.Equal("Line one\r\n.dot line", loaded.TextBody);
            Assert.Equal("<b>Line one</b>", loaded.HtmlBody);
            Assert.Equal("notes", Encoding.ASCII.GetString(loaded.MimeParts.Single().UnencodeContent));
            Assert.Equal(mail.MessageID, loaded.Headers.GetValueOfKey("Message-ID"));

            // Both "begin 644 name" and "begin name" without a mode are read; in "#8V%T" the
            // length character '#' is 35 − 32 = 3 bytes, and the '`' line ends the data.
            loaded.LoadMessage(Encoding.ASCII.GetBytes("From: a@example.com\r\nTo: b@example.com\r\nSubject: Files\r\n\r\nTwo files.\r\n" +
                "begin 644 cat.txt\r\n#8V%T\r\n`\r\nend\r\nbegin dog.txt\r\n#9&]G\r\n`\r\nend\r\n"));
            // The uuencoded blocks are taken out of the text body.
            Assert.Equal("Two files.", loaded.TextBody.TrimEnd());
            Assert.Equal(new[] { "cat.txt:cat", "dog.txt:dog" }, loaded.MimeParts.Select(p => p.Name + ":" + Encoding.ASCII.GetString(p.UnencodeContent)));

            loaded.Reset();
            // After Reset every count and length is zero, so their sum must be 0.
            Assert.Equal(0, loaded.To.Count + loaded.MimeParts.Count + loaded.Subject.Length + loaded.TextBody.Length);
        }

        [Fact]
        public async Task SaveAs_OverAnExistingFileWithoutOverwriteIsRefused()
        {
            string existing = TempFile("existing.eml", "keep me");
            var mail = NewMessage();
            var error = await Assert.ThrowsAsync<IOException>(() => mail.SaveAsAsync(existing, false).AsTask());
            // A failed save is also expected to record its message in LastErrorMessage.
            Assert.Equal(error.Message, mail.LastErrorMessage);
            Assert.Equal("keep me", File.ReadAllText(Path.Combine(Temp, "existing.eml")));
        }

        [Fact]
        public void ByteString_TrimTakesBothEnds_TrimRightOnlyTheRight()
        {
            // Strings convert to ByteString implicitly.
            ByteString spaced = " \ta b \r\n", dashed = "--a-b--";
            Assert.Equal("a b", spaced.Trim().ToString());
            // TrimRight removes trailing whitespace, CRLF included, and keeps the leading space
            // and tab.
            Assert.Equal(" \ta b", spaced.TrimRight().ToString());
            Assert.Equal("a-b", dashed.Trim((ByteString)"-").ToString());
            Assert.Equal("--a-b", dashed.TrimRight(new[] { (byte)'-' }).ToString());
        }

        [Fact]
        public void Json_ValuesStringsNumbersBoolsArraysAndTheJwtPayload()
        {
            string json = "{ \"name\": \"Zo\\u00eb \\\"Z\\\" Z\", \"count\": 42, \"ok\": true, \"tags\": [\"a\", {\"b\": 1}, [2, 3]], \"inner\": { \"upn\": \"x@example.com\" } }";
            Assert.Equal("Zoë \"Z\" Z", JsonParser.GetJsonString(json, "name"));
            Assert.Equal(42, JsonParser.GetJsonInt(json, "count"));
            Assert.True(JsonParser.GetJsonBool(json, "ok"));
            Assert.False(JsonParser.GetJsonBool(json, "missing"));
            // A colon path reaches into nested objects, and GetJsonValue returns the raw JSON
            // text, quotes included.
            Assert.Equal("\"x@example.com\"", JsonParser.GetJsonValue(json, "inner:upn"));
            // Array elements come back as raw JSON text, with nested objects and arrays kept
            // whole.
            Assert.Equal(new[] { "\"a\"", "{\"b\": 1}", "[2, 3]" }, JsonParser.ParseArray(JsonParser.GetJsonValue(json, "tags")));

            string payload = HttpProtocolTests.Base64Url("{\"upn\":\"bob@example.com\"}");
            // Only the middle segment is decoded; the header and "sig" parts are not checked.
            Assert.Equal("{\"upn\":\"bob@example.com\"}", JsonParser.DecodeJwtPlayload("eyJhbGciOiJub25lIn0." + payload + ".sig"));
        }
    }
}
