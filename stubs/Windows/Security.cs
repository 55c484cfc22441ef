// Stand-in for Windows.Security.Cryptography and Windows.ApplicationModel.Store. Hashes run on
// System.Security.Cryptography. The app-store licence information answers unpaid (IsActive false).
// Only the members the mail library calls.
using System;
using System.IO;
using System.Security.Cryptography;
using Windows.Storage.Streams;

namespace Windows.Security.Cryptography
{
    public static class CryptographicBuffer
    {
        public static IBuffer CreateFromByteArray(byte[] value) { return new ArrayBuffer((byte[])value.Clone()); }
        public static void CopyToByteArray(IBuffer buffer, out byte[] value) { value = (byte[])((ArrayBuffer)buffer).Data.Clone(); }
    }
}

namespace Windows.Security.Cryptography.Core
{
    public static class HashAlgorithmNames
    {
        public static string Md5 { get { return "MD5"; } }
    }

    public sealed class HashAlgorithmProvider
    {
        private readonly string name;
        private HashAlgorithmProvider(string name) { this.name = name; }
        public static HashAlgorithmProvider OpenAlgorithm(string algorithm) { return new HashAlgorithmProvider(algorithm); }
        public CryptographicHash CreateHash() { return new CryptographicHash(name); }
    }

    /// <summary>Collects the appended data; GetValueAndReset hashes it and starts anew.</summary>
    public sealed class CryptographicHash
    {
        private readonly string name;
        private MemoryStream data = new MemoryStream();
        internal CryptographicHash(string name) { this.name = name; }

        public void Append(IBuffer buffer)
        {
            byte[] bytes = ((ArrayBuffer)buffer).Data;
            data.Write(bytes, 0, bytes.Length);
        }

        public IBuffer GetValueAndReset()
        {
            using (HashAlgorithm hash = HashAlgorithm.Create(name))
            {
                byte[] value = hash.ComputeHash(data.ToArray());
                data = new MemoryStream();
                return new ArrayBuffer(value);
            }
        }
    }
}

namespace Windows.ApplicationModel.Store
{
    public static class CurrentApp
    {
        private static readonly LicenseInformation license = new LicenseInformation();
        public static LicenseInformation LicenseInformation { get { return license; } }
    }

    public sealed class LicenseInformation
    {
        /// <summary>False: the app is not paid for.</summary>
        public bool IsActive { get { return false; } }
    }
}
