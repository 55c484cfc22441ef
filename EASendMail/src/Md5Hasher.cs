/*
 * Computes an MD5 digest over key followed by msg using the Windows Runtime hash provider. The two
 * are appended into one plain hash, not combined as an HMAC.
 */
using System;
using System.Security.Cryptography;

using Microsoft.Win32;
using Windows.Security.Cryptography.Core;
using Windows.Security.Cryptography;

namespace EASendMail
{
    class Md5Hasher
    {
        public static byte[] ComputeMd5(byte[] key, Byte[] msg)
        {
            var algorithmProvider = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5);
            var hashObj = algorithmProvider.CreateHash();

            var buffKey = CryptographicBuffer.CreateFromByteArray(key);
            hashObj.Append(buffKey);

            // A null or empty msg is skipped, so the digest covers key alone.
            if (msg != null)
            {
                if (msg.Length > 0)
                {
                    var buffMsg = CryptographicBuffer.CreateFromByteArray(msg);
                    hashObj.Append(buffMsg);
                }
            }

             byte[] ReturnValue;
             // GetValueAndReset gives the 16-byte digest, which is copied out into a new byte
             // array.
             CryptographicBuffer.CopyToByteArray(hashObj.GetValueAndReset(), out ReturnValue);
             return ReturnValue;
        }
    }
}
