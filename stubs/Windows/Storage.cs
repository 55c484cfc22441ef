// Stand-in for Windows.Storage, Windows.Storage.Streams and Windows.ApplicationModel.Package: files and
// folders over System.IO, buffers over byte arrays, DataReader/DataWriter over a Stream. Windows paths
// (backslashes) are turned into this host's paths. Only the members the mail library calls.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { ReplaceExisting = 1, FailIfExists = 2, OpenIfExists = 3 }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = path; }
        internal string Path { get; private set; }

        internal static string HostPath(string path) { return path.Replace('\\', System.IO.Path.DirectorySeparatorChar); }

        public static IAsyncOperation<StorageFile> GetFileFromPathAsync(string path)
        {
            return Task.Run(() =>
            {
                path = HostPath(path);
                if (!File.Exists(path))
                    throw new FileNotFoundException("The system cannot find the file specified.", path);
                return new StorageFile(path);
            }).AsOperation();
        }

        /// <summary>ms-appx:/// names the installed package folder, ms-appdata:///local|temp|roaming/ the app's data folders.</summary>
        public static IAsyncOperation<StorageFile> GetFileFromApplicationUriAsync(Uri uri)
        {
            string rest = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            string root = ApplicationModel.Package.Current.InstalledLocation.Path;
            if (uri.Scheme == "ms-appdata")
            {
                int slash = rest.IndexOf('/');
                string folder = slash < 0 ? rest : rest.Substring(0, slash);
                rest = slash < 0 ? "" : rest.Substring(slash + 1);
                root = folder == "temp" ? ApplicationData.Current.TemporaryFolder.Path
                    : folder == "roaming" ? ApplicationData.Current.RoamingFolder.Path : ApplicationData.Current.LocalFolder.Path;
            }
            return GetFileFromPathAsync(System.IO.Path.Combine(root, rest));
        }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }
        public string Path { get; private set; }

        public static IAsyncOperation<StorageFolder> GetFolderFromPathAsync(string path)
        {
            return Task.Run(() =>
            {
                path = StorageFile.HostPath(path);
                if (path.Length == 0)
                    path = System.IO.Path.DirectorySeparatorChar.ToString();
                if (!Directory.Exists(path))
                    throw new DirectoryNotFoundException("The system cannot find the path specified: " + path);
                return new StorageFolder(path);
            }).AsOperation();
        }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return Task.Run(() =>
            {
                string path = System.IO.Path.Combine(Path, desiredName);
                if (File.Exists(path))
                {
                    if (options == CreationCollisionOption.FailIfExists)
                        throw new IOException("Cannot create a file when that file already exists.");
                    if (options == CreationCollisionOption.ReplaceExisting)
                        File.WriteAllBytes(path, new byte[0]);
                }
                else
                    File.WriteAllBytes(path, new byte[0]);
                return new StorageFile(path);
            }).AsOperation();
        }
    }

    /// <summary>The app's data folders, under the system's temporary folder.</summary>
    public sealed class ApplicationData
    {
        private static readonly ApplicationData current = new ApplicationData();
        public static ApplicationData Current { get { return current; } }
        public StorageFolder LocalFolder { get { return Folder("LocalState"); } }
        public StorageFolder TemporaryFolder { get { return Folder("TempState"); } }
        public StorageFolder RoamingFolder { get { return Folder("RoamingState"); } }

        private static StorageFolder Folder(string name)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ApplicationData", name);
            Directory.CreateDirectory(path);
            return new StorageFolder(path);
        }
    }

    public static class FileIO
    {
        public static IAsyncOperation<IBuffer> ReadBufferAsync(StorageFile file)
        {
            return Task.Run(() => (IBuffer)new ArrayBuffer(File.ReadAllBytes(file.Path))).AsOperation();
        }

        public static IAsyncAction WriteBytesAsync(StorageFile file, byte[] buffer)
        {
            return Task.Run(() => File.WriteAllBytes(file.Path, buffer)).AsAsyncAction();
        }

        public static IAsyncAction AppendTextAsync(StorageFile file, string contents, Streams.UnicodeEncoding encoding)
        {
            return Task.Run(() => File.AppendAllText(file.Path, contents, new UTF8Encoding(false))).AsAsyncAction();
        }
    }
}

namespace Windows.ApplicationModel
{
    /// <summary>The installed package folder is the folder the program was started from.</summary>
    public sealed class Package
    {
        private static readonly Package current = new Package();
        public static Package Current { get { return current; } }
        public Storage.StorageFolder InstalledLocation
        {
            get { return new Storage.StorageFolder(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')); }
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForWriteAsync(this global::Windows.Storage.StorageFile file)
        {
            return Task.FromResult<Stream>(new FileStream(file.Path, FileMode.OpenOrCreate, FileAccess.Write));
        }
    }
}

namespace Windows.Storage.Streams
{
    public enum UnicodeEncoding { Utf8 }
    public enum InputStreamOptions { Partial = 1 }

    public interface IBuffer { uint Length { get; } }
    public interface IInputStream { }

    internal sealed class ArrayBuffer : IBuffer
    {
        internal readonly byte[] Data;
        internal ArrayBuffer(byte[] data) { Data = data; }
        public uint Length { get { return (uint)Data.Length; } }
    }

    /// <summary>An input stream over whatever Stream its owner currently reads from.</summary>
    internal sealed class StreamInput : IInputStream
    {
        private readonly Func<Stream> source;
        internal StreamInput(Func<Stream> source) { this.source = source; }
        internal Stream Stream { get { return source(); } }
    }

    public sealed class DataReader : IDisposable
    {
        private StreamInput input;
        private byte[] loaded = new byte[0];
        private int position;

        public DataReader(IInputStream inputStream) { input = (StreamInput)inputStream; }
        public InputStreamOptions InputStreamOptions { get; set; }

        public static DataReader FromBuffer(IBuffer buffer)
        {
            return new DataReader(null) { loaded = ((ArrayBuffer)buffer).Data };
        }

        /// <summary>Reads what has arrived, up to count bytes (the Partial way). 0 means the stream ended.</summary>
        public IAsyncOperation<uint> LoadAsync(uint count)
        {
            var cancel = new CancellationTokenSource();
            return new TaskOperation<uint>(Load((int)count, cancel.Token), cancel);
        }

        private async Task<uint> Load(int count, CancellationToken token)
        {
            // Bytes left unread from the previous load are dropped here; the Windows DataReader
            // keeps them and appends the new ones.
            loaded = new byte[count];
            int read = await input.Stream.ReadAsync(loaded, 0, count, token).ConfigureAwait(false);
            Array.Resize(ref loaded, read);
            position = 0;
            return (uint)read;
        }

        public void ReadBytes(byte[] value)
        {
            Array.Copy(loaded, position, value, 0, value.Length);
            position += value.Length;
        }

        public IInputStream DetachStream()
        {
            IInputStream detached = input;
            input = null;
            return detached;
        }

        /// <summary>
        /// This stub only lets go of the stream and never closes it; the Windows DataReader closes
        /// a stream that was not detached.
        /// </summary>
        public void Dispose() { input = null; }
    }

    public sealed class DataWriter
    {
        private MemoryStream pending = new MemoryStream();
        public void WriteBytes(byte[] value) { pending.Write(value, 0, value.Length); }

        public IBuffer DetachBuffer()
        {
            IBuffer buffer = new ArrayBuffer(pending.ToArray());
            pending = new MemoryStream();
            return buffer;
        }
    }
}
