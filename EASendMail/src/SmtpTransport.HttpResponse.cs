using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Net;


namespace EASendMail
{
    public sealed partial class SmtpTransport
    {
        /// <summary>
        /// Reads the stream to its end and returns all bytes in an array of exact length. Each
        /// ReadAsync asks for at most 8192 bytes and gets its own timeout of this.timeout seconds.
        /// That timeout is linked with this.cancellationToken when one is set.
        /// </summary>
        public async Task<byte[]> GetResponseDataAsync(Stream targetStream, int bufferSize)
        {
            const int MIN_BUFFER_SIZE = 8192;
            int buffer_size_org = MIN_BUFFER_SIZE;

            // A zero or negative size falls back to 16384. The starting capacity is then 16384 +
            // 8192 = 24576, and the array gets one spare byte.
            if (bufferSize <= 0)
            {
                bufferSize = buffer_size_org * 2;
            }

            int buffer_size = bufferSize + buffer_size_org;

            byte[] buffer = new byte[buffer_size + 1];
            int nRead = 0;
            int total_bytes = 0;

            while (true)
            {
                // A new timeout source is made for every read. The limit therefore applies to each
                // read alone, not to the whole transfer.
                CancellationTokenSource cancel = new CancellationTokenSource();

                try
                {
                    cancel.CancelAfter(this.timeout * 1000);

                    if (this.cancellationToken == CancellationToken.None)
                    {
                        nRead = await targetStream.ReadAsync(
                                                buffer, total_bytes,
                                                buffer_size_org, cancel.Token);
                    }
                    else
                    {
                        using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(
                                                this.cancellationToken, cancel.Token))
                        {
                            nRead = await targetStream.ReadAsync(
                                            buffer, total_bytes,
                                            buffer_size_org,
                                            linked.Token);
                        }

                    }
                }
                catch (TaskCanceledException)
                {
                    // Only this read's own timer counts as a timeout. A cancellation from the
                    // caller's token is reported as a plain cancellation.
                    if (cancel.IsCancellationRequested)
                    {
                        throw new Exception("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond. (Exception from HRESULT: 0x8007274c)");
                    }

                    throw new Exception("Operation was cancelled!");
                }
                cancel.Dispose();

                // A read of zero bytes marks the end of the stream, so the loop stops there.
                if (nRead <= 0)
                {
                    break;
                }

                total_bytes += nRead;

                // This check keeps room for one more full 8192-byte read. From 24576, two full
                // reads give 16384 bytes, and 8192 + 16384 reaches the capacity. Below 1 MiB the
                // capacity becomes 24576 * 2 + 8192 = 57344. Above that it grows by 1 MiB + 8192
                // each time.
                if (buffer_size <= buffer_size_org + total_bytes)
                {
                    if (buffer_size < 1048576)
                        buffer_size = buffer_size * 2 + buffer_size_org;
                    else
                        buffer_size = buffer_size + 1048576 + buffer_size_org;

                    byte[] temp = new byte[buffer_size];

                    Buffer.BlockCopy(buffer, 0, temp, 0, total_bytes);
                    buffer = temp;
                }
            }

            // The result is trimmed to the bytes actually read. It is empty if the first read
            // returned nothing.
            byte[] data = new byte[total_bytes];
            Buffer.BlockCopy(buffer, 0, data, 0, total_bytes);

            return data;
        }

        /// <summary>
        /// Posts the credentials to the Exchange OWA form login endpoint on the same host as url.
        /// On success the response cookies are kept in this.cookies.
        /// </summary>
        public async Task FormBasedAuthenticationAsync(string url, ServerProfile credentials)
        {
            try
            {
                string owa_auth_url = url.Substring(0, url.IndexOf("/", 8)) + "/exchweb/bin/auth/owaauth.dll";

                string alias_name = this.currentServer.Alias;

                // An empty alias falls back to the server user name.
                if (alias_name.Length == 0)
                {
                    alias_name = this.currentServer.User;
                }

                int pos = alias_name.IndexOf("\\");

                // Only the part after the first backslash is kept, so "DOMAIN\name" becomes
                // "name".
                if (pos != -1)
                {
                    alias_name = alias_name.Substring(pos + 1);
                }

                string owa_inbox_url = url.Substring(0, url.IndexOf("/", 8)) + "/exchange/" + alias_name;

                var request = WebRequest.Create(owa_auth_url) as HttpWebRequest;

                string owa_user = credentials.User;
                string owa_password = credentials.Password;

                request.Method = "POST";
                request.CookieContainer = new CookieContainer();
                request.ContentType = "application/x-www-form-urlencoded";

                // Each form field is URL-escaped. A null value is sent as an empty field.
                byte[] requestBytes = Encoding.UTF8.GetBytes(string.Format(
                                    "destination={0}&username={1}&password={2}",
                                    Uri.EscapeDataString(owa_inbox_url ?? ""),
                                    Uri.EscapeDataString(owa_user ?? ""),
                                    Uri.EscapeDataString(owa_password ?? "")));

                string prompt = "Try Form-Based Authentication\r\n";
                conversation.Append(prompt);
                await AppendLogFileAsync(prompt);

                Stream requestStream = await request.GetRequestStreamAsync();
                await requestStream.WriteAsync(requestBytes, 0, requestBytes.Length);

                WebResponse response = await request.GetResponseAsync();
                requestStream.Dispose();
                HttpWebResponse webResponse = (HttpWebResponse)response;

                // The login counts as failed unless the response sets at least two cookies.
                if(webResponse.Cookies.Count < 2)
                {
                    throw new Exception("Failed to login to OWA FBA. Be sure your domain and password are correct.");
                }
                
                this.cookies = webResponse.Cookies;
                webResponse.Dispose();
            }
            catch (Exception ex)
            {
                // The full exception text is written to the conversation log before the exception
                // is rethrown.
                string msg = ex.ToString() + "\r\n";
                conversation.Append(msg);
                throw ex;
            }
        }
    }
}
