using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;

namespace EASendMail
{
    /// <summary>
    /// Shared MIME helpers: line constants, transfer encoders and decoders, header encoding and
    /// search, message ids and boundaries, charset and MIME-type helpers, file helpers and the
    /// licence check.
    /// </summary>
    internal static class MailConstants
    {
        internal const string CRLF = "\r\n";
        internal const string TAB = "\t";
        internal const string CRLFTAB = "\r\n\t";

        /// <summary>Drawn once, so ids made in one process from the same time and sequence agree.</summary>
        private static readonly uint processPart = (uint)new Random().Next();

        internal static string GetDefaultCharset()
        {
            return "utf-8";
        }

        /// <summary>The default HELO/EHLO domain: this machine's host name.</summary>
        internal static string GetLocalHostName()
        {
            try
            {
                return Dns.GetHostName();
            }
            catch (Exception)
            {
                return "localhost";
            }
        }

        /// <summary>
        /// Refuses a code that is neither a valid product key nor the trial code. Until the
        /// message is ready nothing is registered.
        /// </summary>
        internal static bool RegisterLicense(string code, string productId, bool ready)
        {
            if (!ready)
                return false;
            if (!IsLicenseValid(code, typeof(MailMessage)))
                throw new Exception("Invalid license code.");
            return true;
        }

        internal static bool IsLicenseValid(string code, Type component)
        {
            if (ProductKeyValidator.VerifyProductKey(code))
                return true;
            try
            {
                new ProductKeyValidator().ValidateLicense(code);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Two-pass decoders: with output null they return the size needed; otherwise they fill
        // output and return the number of bytes written.
        private static int CopyOut(byte[] decoded, ref byte[] output)
        {
            if (output != null)
                Buffer.BlockCopy(decoded, 0, output, 0, Math.Min(decoded.Length, output.Length));
            return decoded.Length;
        }

        internal static int DecodeBase64(byte[] input, ref byte[] output)
        {
            StringBuilder text = new StringBuilder(input.Length);
            foreach (byte b in input)
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '+' || c == '/')
                    text.Append(c);
            }
            // Text past a whole number of 4-character groups is padded, or dropped when one
            // character is left over.
            if (text.Length % 4 == 1)
                text.Length--;
            while (text.Length % 4 != 0)
                text.Append('=');
            return CopyOut(Convert.FromBase64String(text.ToString()), ref output);
        }

        internal static int DecodeQuotedPrintable(byte[] input, ref byte[] output)
        {
            MemoryStream decoded = new MemoryStream(input.Length);
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] != '=')
                {
                    decoded.WriteByte(input[i]);
                    continue;
                }
                if (i + 2 < input.Length && Uri.IsHexDigit((char)input[i + 1]) && Uri.IsHexDigit((char)input[i + 2]))
                {
                    decoded.WriteByte(Convert.ToByte(Encoding.ASCII.GetString(input, i + 1, 2), 16));
                    i += 2;
                    continue;
                }
                // A soft line break ("=" at the end of a line) joins the lines.
                int j = i + 1;
                while (j < input.Length && (input[j] == ' ' || input[j] == '\t'))
                    j++;
                if (j < input.Length && input[j] == '\r')
                    j++;
                if (j < input.Length && input[j] == '\n')
                    i = j;
                else if (j >= input.Length)
                    i = j - 1;
                else
                    decoded.WriteByte(input[i]);
            }
            return CopyOut(decoded.ToArray(), ref output);
        }

        /// <summary>Decodes uuencoded lines up to the "end" line.</summary>
        internal static int DecodeUUBlock(byte[] data, int offset, int length, ref byte[] output)
        {
            MemoryStream decoded = new MemoryStream();
            string[] lines = Encoding.ASCII.GetString(data, offset, length).Split('\n');
            foreach (string raw in lines)
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("end", StringComparison.Ordinal))
                    break;
                int count = (line[0] - 32) & 63;
                if (count == 0)
                    break;
                for (int i = 1; count > 0; i += 4)
                {
                    int[] c = new int[4];
                    for (int k = 0; k < 4; k++)
                        c[k] = i + k < line.Length ? (line[i + k] - 32) & 63 : 0;
                    byte[] triple = { (byte)((c[0] << 2) | (c[1] >> 4)), (byte)((c[1] << 4) | (c[2] >> 2)), (byte)((c[2] << 6) | c[3]) };
                    decoded.Write(triple, 0, Math.Min(3, count));
                    count -= 3;
                }
            }
            return CopyOut(decoded.ToArray(), ref output);
        }

        /// <summary>Base64 in lines of 76 characters; the tab argument is not needed in a body.</summary>
        internal static byte[] Base64Encode(byte[] data, string crlf, string tab)
        {
            return EncodeBase64Lines(data, 76, crlf);
        }

        internal static byte[] EncodeBase64Lines(byte[] data, int lineLength, string lineBreak)
        {
            string text = Convert.ToBase64String(data);
            StringBuilder lines = new StringBuilder(text.Length + text.Length / lineLength * lineBreak.Length);
            for (int i = 0; i < text.Length; i += lineLength)
            {
                if (i > 0)
                    lines.Append(lineBreak);
                lines.Append(text, i, Math.Min(lineLength, text.Length - i));
            }
            return Encoding.ASCII.GetBytes(lines.ToString());
        }

        /// <summary>
        /// Quoted-printable in lines of at most 76 characters. As text, line breaks stay line
        /// breaks; as binary, CR and LF are encoded too. A dot that starts a line is encoded so
        /// that it never ends the SMTP data.
        /// </summary>
        internal static string QuotedEncode(byte[] data, string crlf, string tab, BodyEncodingType type)
        {
            StringBuilder result = new StringBuilder(data.Length * 3 / 2);
            int lineLength = 0;
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                if (type == BodyEncodingType.EncodingText && (b == '\n' || (b == '\r' && i + 1 < data.Length && data[i + 1] == '\n')))
                {
                    if (b == '\r')
                        i++;
                    result.Append(crlf);
                    lineLength = 0;
                    continue;
                }
                bool atLineEnd = i + 1 == data.Length || data[i + 1] == '\r' || data[i + 1] == '\n';
                bool plain = (b >= 33 && b <= 126 && b != '=') || ((b == ' ' || b == '\t') && !atLineEnd);
                if (b == '.' && lineLength == 0)
                    plain = false;
                string token = plain ? ((char)b).ToString() : "=" + b.ToString("X2");
                if (lineLength + token.Length > 75)
                {
                    result.Append("=").Append(crlf);
                    lineLength = 0;
                    if (b == '.')
                        token = "=2E";
                }
                result.Append(token);
                lineLength += token.Length;
            }
            return result.ToString();
        }

        /// <summary>Gives a 7bit or 8bit body the CRLF line breaks that mail needs.</summary>
        internal static string BeautifyContent(string text, string crlf, string tab)
        {
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", crlf);
        }

        internal static string MapTransferEncoding(ContentTransferEncoding encoding)
        {
            switch (encoding)
            {
                case ContentTransferEncoding.Encoding7bit:
                    return "7bit";
                case ContentTransferEncoding.EncodingQuotedPrintable:
                    return "quoted-printable";
                case ContentTransferEncoding.EncodingBase64:
                    return "base64";
                default:
                    return "8bit";
            }
        }

        /// <summary>
        /// Encodes a header value that is not plain ASCII as RFC 2047 encoded words in the charset,
        /// Q for quoted-printable and B otherwise, folded onto lines of their own.
        /// </summary>
        internal static string getEncodedHeaderValue(string value, string charset, TransferEncoding encoding)
        {
            if (encoding == TransferEncoding.EncodingNone || Regex.IsMatch(value, "^[\\x20-\\x7e\\t]*$"))
                return value;
            Encoding enc = Encoding.GetEncoding(charset);
            bool q = encoding == TransferEncoding.EncodingQuotedPrintable;
            StringBuilder result = new StringBuilder();
            StringBuilder chunk = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                int step = char.IsHighSurrogate(value[i]) && i + 1 < value.Length ? 2 : 1;
                chunk.Append(value, i, step);
                i += step - 1;
                if (i + 1 == value.Length || enc.GetByteCount(chunk.ToString()) >= 36)
                {
                    byte[] bytes = enc.GetBytes(chunk.ToString());
                    if (result.Length > 0)
                        result.Append(CRLFTAB);
                    result.AppendFormat("=?{0}?{1}?{2}?=", charset, q ? "Q" : "B", q ? QEncode(bytes) : Convert.ToBase64String(bytes));
                    chunk.Length = 0;
                }
            }
            return result.ToString();
        }

        private static string QEncode(byte[] bytes)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (b == ' ')
                    result.Append('_');
                else if ((b >= '0' && b <= '9') || (b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || "!*+-/".IndexOf((char)b) != -1)
                    result.Append((char)b);
                else
                    result.Append('=').Append(b.ToString("X2"));
            }
            return result.ToString();
        }

        /// <summary>Decodes RFC 2047 encoded words; other text is read as UTF-8, or else in the charset.</summary>
        internal static string DecodeHeader(ByteCursor source, string charset)
        {
            string text;
            try
            {
                text = new UTF8Encoding(false, true).GetString(source.ReadRemaining());
            }
            catch (ArgumentException)
            {
                text = Encoding.GetEncoding(charset).GetString(source.ReadRemaining());
            }
            text = Regex.Replace(text, @"(=\?[^?\s]+\?[BbQq]\?[^?\s]*\?=)\s+(?==\?[^?\s]+\?[BbQq]\?[^?\s]*\?=)", "$1");
            return Regex.Replace(text, @"=\?([^?\s]+)\?([BbQq])\?([^?\s]*)\?=", m =>
            {
                try
                {
                    Encoding enc = Encoding.GetEncoding(m.Groups[1].Value.Split('*')[0]);
                    bool b = m.Groups[2].Value.ToUpperInvariant() == "B";
                    byte[] raw = Encoding.ASCII.GetBytes(b ? m.Groups[3].Value : m.Groups[3].Value.Replace('_', ' '));
                    byte[] decoded = null;
                    decoded = new byte[b ? DecodeBase64(raw, ref decoded) : DecodeQuotedPrintable(raw, ref decoded)];
                    if (b)
                        DecodeBase64(raw, ref decoded);
                    else
                        DecodeQuotedPrintable(raw, ref decoded);
                    return enc.GetString(decoded);
                }
                catch (ArgumentException)
                {
                    return m.Value;
                }
            });
        }

        /// <summary>
        /// Finds the header named key in the header block that starts at source (up to the first
        /// empty line). Returns its unfolded value, where its line starts (pos) and where it ends
        /// (endOffset), both counted from source.
        /// </summary>
        internal static bool GetBetween(ByteCursor source, string key, ref string value, ref int pos, ref int endOffset)
        {
            byte[] data = source.Data;
            int start = source.Position;
            int line = start;
            while (line < data.Length)
            {
                int end = Array.IndexOf(data, (byte)'\n', line);
                end = end == -1 ? data.Length : end + 1;
                int length = end - line;
                string text = Encoding.UTF8.GetString(data, line, length).TrimEnd('\r', '\n');
                if (text.Length == 0)
                    return false;
                if (text.Length > key.Length && text[key.Length] == ':' && string.Compare(text, 0, key, 0, key.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    StringBuilder unfolded = new StringBuilder(text.Substring(key.Length + 1));
                    // Lines that start with a space or a tab continue the header.
                    while (end < data.Length && (data[end] == ' ' || data[end] == '\t'))
                    {
                        int next = Array.IndexOf(data, (byte)'\n', end);
                        next = next == -1 ? data.Length : next + 1;
                        unfolded.Append(' ').Append(Encoding.UTF8.GetString(data, end, next - end).Trim());
                        end = next;
                    }
                    value = unfolded.ToString().Trim();
                    pos = line - start;
                    endOffset = end - start;
                    return true;
                }
                line = end;
            }
            return false;
        }

        internal static bool GetAttribute(ByteCursor source, string name, ref string value)
        {
            return GetSubValue(source.ToString(), name, ref value);
        }

        /// <summary>Reads the parameter subKey of a header value such as 'text/plain; charset="utf-8"'.</summary>
        internal static bool GetSubValue(string headerValue, string subKey, ref string value)
        {
            Match m = Regex.Match(headerValue, @";\s*" + Regex.Escape(subKey) + @"\s*=\s*(""([^""]*)""|[^;\s]*)", RegexOptions.IgnoreCase);
            if (!m.Success)
                return false;
            value = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value;
            return true;
        }

        /// <summary>The value of a header before its first parameter, e.g. "text/plain".</summary>
        internal static bool GetMimeSubValue(string headerValue, ref string value)
        {
            value = headerValue.Split(';')[0].Trim();
            return value.Length > 0;
        }

        /// <summary>
        /// A message id "&lt;...@domain&gt;" made from the time, a sequence number and a part drawn
        /// once per process; the same arguments give the same id, so MessageID stays what the
        /// headers carry until ResetMessageID. The boundaries are made from it too. The Outlook
        /// styles lay it out as they do.
        /// </summary>
        internal static string getMimeBoundary(string domain, QuoteStyle style, long ticks, int sequence)
        {
            domain = domain.Substring(domain.LastIndexOf('@') + 1);
            uint time = (uint)(ticks / 10000);
            uint part1 = processPart ^ (uint)(ticks >> 32), part2 = (uint)ticks;
            if (style == QuoteStyle.EASendMailStyle)
                return string.Format("<{0:x8}.{1:x8}.{2:x4}{3:x8}$@{4}>", time, part1, sequence & 0xffff, part2, domain);
            return string.Format("<{0:x4}{1:x8}${2:x8}${3:x8}@{4}>", sequence & 0xffff, time, part1, part2, domain);
        }

        /// <summary>The MIME type that a file name's extension stands for.</summary>
        internal static string GetMimeType(string fileName)
        {
            string[] types =
            {
                ".txt", "text/plain", ".htm", "text/html", ".html", "text/html", ".css", "text/css", ".xml", "text/xml",
                ".ics", "text/calendar", ".csv", "text/csv", ".eml", "message/rfc822", ".gif", "image/gif", ".jpg", "image/jpeg",
                ".jpeg", "image/jpeg", ".png", "image/png", ".bmp", "image/bmp", ".svg", "image/svg+xml", ".pdf", "application/pdf",
                ".zip", "application/zip", ".json", "application/json", ".doc", "application/msword", ".xls", "application/vnd.ms-excel"
            };
            string extension = Path.GetExtension(GetFileName(fileName));
            for (int i = 0; i < types.Length; i += 2)
            {
                if (string.Compare(extension, types[i], StringComparison.OrdinalIgnoreCase) == 0)
                    return types[i + 1];
            }
            return "application/octet-stream";
        }

        /// <summary>The file name at the end of a path or URL.</summary>
        internal static string GetFileName(string path)
        {
            int end = path.IndexOfAny("?#".ToCharArray());
            if (end != -1)
                path = path.Substring(0, end);
            return path.Substring(path.LastIndexOfAny("\\/".ToCharArray()) + 1);
        }

        /// <summary>A relative name joined to the base folder or URL; an absolute one as it is.</summary>
        internal static string getFullName(string name, string baseDir)
        {
            if (baseDir == null || baseDir.Length == 0 || name.IndexOf(':') != -1 || name.StartsWith("/") || name.StartsWith("\\"))
                return name;
            string separator = baseDir.IndexOf('/') != -1 ? "/" : "\\";
            return baseDir.TrimEnd('/', '\\') + separator + name.TrimStart('/', '\\');
        }

        /// <summary>Reads a text file (a path, or an ms-appx / ms-appdata URI), or an http(s) URL, in the encoding given.</summary>
        internal static async Task<string> LoadFileContent(string path, Encoding encoding)
        {
            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                using (WebClient client = new WebClient())
                    return encoding.GetString(await client.DownloadDataTaskAsync(path));
            }
            StorageFile file = path.StartsWith("ms-", StringComparison.OrdinalIgnoreCase)
                ? await StorageFile.GetFileFromApplicationUriAsync(new Uri(path)) : await StorageFile.GetFileFromPathAsync(path);
            IBuffer buffer = await FileIO.ReadBufferAsync(file);
            byte[] bytes = new byte[buffer.Length];
            DataReader.FromBuffer(buffer).ReadBytes(bytes);
            return encoding.GetString(bytes);
        }
    }

    /// <summary>Converts the domain of an address between its Unicode and its ASCII (IDN) form.</summary>
    internal static class AddressHelper
    {
        internal static string ToAsciiAddress(string address)
        {
            return MapDomain(address, true);
        }

        internal static string ToUnicodeAddress(string address)
        {
            return MapDomain(address, false);
        }

        private static string MapDomain(string address, bool toAscii)
        {
            int at = address.LastIndexOf('@');
            if (at == -1 || at == address.Length - 1)
                return address;
            string domain = address.Substring(at + 1);
            try
            {
                System.Globalization.IdnMapping idn = new System.Globalization.IdnMapping();
                domain = toAscii ? idn.GetAscii(domain) : idn.GetUnicode(domain);
            }
            catch (ArgumentException)
            {
                return address;
            }
            return address.Substring(0, at + 1) + domain;
        }
    }
}
