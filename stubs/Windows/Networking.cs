// Stand-in for Windows.Networking and Windows.Networking.Sockets: StreamSocket over TcpClient, upgraded to
// TLS with SslStream. The server's certificate is checked as the platform checks it, or by the program's
// ServicePointManager.ServerCertificateValidationCallback when one is set. Only the members the mail
// library calls.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Networking
{
    public sealed class HostName
    {
        public HostName(string hostName) { CanonicalName = hostName; }
        internal string CanonicalName { get; private set; }
    }
}

namespace Windows.Networking.Sockets
{
    public enum SocketProtectionLevel { Tls12 = 8 }

    public interface IOutputStream
    {
        IAsyncOperationWithProgress<uint, uint> WriteAsync(IBuffer buffer);
    }

    public sealed class StreamSocket : IDisposable
    {
        private readonly TcpClient client = new TcpClient();
        private Stream stream;

        public StreamSocket()
        {
            InputStream = new StreamInput(() => stream);
            OutputStream = new Output(this);
        }

        public IInputStream InputStream { get; private set; }
        public IOutputStream OutputStream { get; private set; }

        public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName)
        {
            return Connect(remoteHostName.CanonicalName, int.Parse(remoteServiceName)).AsAsyncAction();
        }

        private async Task Connect(string host, int port)
        {
            await client.ConnectAsync(host, port).ConfigureAwait(false);
            stream = client.GetStream();
        }

        public IAsyncAction UpgradeToSslAsync(SocketProtectionLevel protectionLevel, HostName validationHostName)
        {
            var ssl = new SslStream(stream, false, (sender, certificate, chain, errors) =>
                ServicePointManager.ServerCertificateValidationCallback != null
                    ? ServicePointManager.ServerCertificateValidationCallback(sender, certificate, chain, errors)
                    : errors == SslPolicyErrors.None);
            stream = ssl;
            // protectionLevel is ignored and TLS 1.2 is always requested without a revocation
            // check, whereas the Windows class negotiates by the level passed in.
            return ssl.AuthenticateAsClientAsync(validationHostName.CanonicalName, null, SslProtocols.Tls12, false).AsAsyncAction();
        }

        public void Dispose()
        {
            if (stream != null)
                stream.Dispose();
            client.Close();
        }

        private sealed class Output : IOutputStream
        {
            private readonly StreamSocket owner;
            internal Output(StreamSocket owner) { this.owner = owner; }

            public IAsyncOperationWithProgress<uint, uint> WriteAsync(IBuffer buffer)
            {
                var cancel = new CancellationTokenSource();
                return new TaskOperation<uint>(Write(((ArrayBuffer)buffer).Data, cancel.Token), cancel);
            }

            private async Task<uint> Write(byte[] data, CancellationToken token)
            {
                await owner.stream.WriteAsync(data, 0, data.Length, token).ConfigureAwait(false);
                await owner.stream.FlushAsync(token).ConfigureAwait(false);
                return (uint)data.Length;
            }
        }
    }
}
