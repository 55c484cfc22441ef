/*
 * Checks license inputs in two independent ways, and the class keeps no fields. ValidateLicense
 * compares a code against a decoded constant and then consults the store license, throwing when
 * either of its conditions holds. VerifyProductKey accepts a trimmed 54-character key whose fourth
 * character selects a product identifier and a list of blocked serials. CheckKey then tests the
 * serial field of the key. It also compares the key's tail with a hex digest computed over its
 * head interleaved with the product identifier.
 */
using System;

namespace EASendMail
{
    internal class ProductKeyValidator
    {
        public void ValidateLicense(string licenseCode)
        {
            // The comparison ignores case, and any mismatch, including a null licenseCode, gives a
            // non-zero result, so the method throws.
            int result = string.Compare(licenseCode, DecodeText("VHJ5SXQ="), System.StringComparison.OrdinalIgnoreCase);

            if (result != 0)
            {
                throw new System.Exception(DecodeText(""));
            }

            Windows.ApplicationModel.Store.LicenseInformation license = null;

            try
            {
                // Reading CurrentApp.LicenseInformation can throw; the empty catch swallows any
                // exception and leaves license null, so the check below is skipped.
                license = Windows.ApplicationModel.Store.CurrentApp.LicenseInformation;
            }

            catch
            {
            }

            if (license != null && license.IsActive)
            {
                throw new System.Exception(DecodeText(""));
            }
        }

        public static bool VerifyProductKey(string productKey)
        {
            if (productKey == null)
            {
                return false;
            }

            // Length is checked after trimming, so surrounding whitespace is allowed, and CheckKey
            // later splits the 54 characters into a 21-character head and a 33-character
            // signature.
            if (productKey.Trim().Length != 54)
            {
                return false;
            }

            string key = productKey.Trim();

            // The fourth character selects the product, and any character other than D, E, F or H
            // leaves productId empty, which CheckKey rejects.
            char keyType = key[3];

            string productId = "";

            int[] blockedSerials = new int[0];

            if (keyType == 'D')
            {
                blockedSerials = new int[] { 66368, 54788934, 863, 56886127, 58917769, 59573146, 60818351,
                63505361 };
                productId = DecodeText("e0IyMEE0QTUzLUU1M0ItNERCOS1BNjVELUJCREY2QzcxOUQzRn0=");
            }
            else if (keyType == 'E')
            {
                blockedSerials = new int[] { 80, 278, 386, 542, 546, 830, 912, 917, 918, 1138,
                1301 };
                productId = DecodeText("");
            }
            else if (keyType == 'F')
            {
                blockedSerials = new int[] { };
                productId = DecodeText("e0E4NTIwRUM1LUM0NjMtNDQzQS04RUZBLUEzRkQxM0QyNEI5MX0=");
            }
            else if (keyType == 'H')
            {
                blockedSerials = new int[] { };
                productId = DecodeText("");
            }

            return CheckKey(key, productId, blockedSerials);
        }

        private static string DecodeText(string encoded)
        {
            byte[] bytes = System.Convert.FromBase64String(encoded);

            return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        private static bool CheckKey(string key, string productId, int[] blockedSerials)
        {
            // Characters 15 to 19, counted from zero, hold the five-character serial, and the
            // serial is checked before anything else.
            if (!IsSerialAllowed(key.Substring(15, 5), blockedSerials))
            {
                return false;
            }

            if (productId.Length == 0)
            {
                return false;
            }

            string head = key.Substring(0, 21);

            string signature = key.Substring(21);

            // Worked length: if the digest is 16 bytes, ToHexString yields 32 hex digits plus one
            // dash, which is 33 characters, the same length as the signature.
            string expected = ToHexString(ComputeHash(Interleave(head, productId)));

            // U, V and T in the signature count as zero before the case-insensitive comparison.
            signature = NormalizeSignature(signature.ToCharArray());

            return string.Compare(signature, expected, System.StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static byte[] ComputeHash(byte[] data)
        {
            return EASendMail.Md5Hasher.ComputeMd5(data, null);
        }

        private static string ToHexString(byte[] data)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                builder.Append(data[i].ToString("X2"));

                // The dash goes only after the eighth byte, so bytes 00 to 0F give
                // 0001020304050607-08090A0B0C0D0E0F.
                if (i == 7)
                {
                    builder.Append("-");
                }
            }

            return builder.ToString();
        }

        private static string NormalizeSignature(char[] chars)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];

                if (c == 'U' || c == 'V' || c == 'T')
                {
                    chars[i] = '0';
                }
            }

            return new string(chars);
        }

        /// <summary>
        /// Alternates characters of first and second until second runs out, then copies the rest of
        /// first. For example, abc and XY give aXbYc, and characters of second beyond the length of
        /// first are dropped.
        /// </summary>
        private static byte[] Interleave(string first, string second)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            int secondIndex = 0;

            for (int i = 0; i < first.Length; i++)
            {
                builder.Append(first[i]);

                if (secondIndex < second.Length)
                {
                    builder.Append(second[secondIndex]);

                    secondIndex = secondIndex + 1;
                }
            }

            return System.Text.Encoding.UTF8.GetBytes(builder.ToString());
        }

        private static bool IsSerialAllowed(string serialText, int[] blockedSerials)
        {
            // Any non-digit rejects the serial, so int.Parse sees at most five digits and cannot
            // overflow.
            for (int i = 0; i < serialText.Length; i++)
            {
                if (serialText[i] < '0' || serialText[i] > '9')
                {
                    return false;
                }
            }

            int serial = int.Parse(serialText);

            // Only serials 1 through 3000 get past this point.
            if (serial <= 0 || serial > 3000)
            {
                return false;
            }

            for (int i = 0; i < blockedSerials.Length; i++)
            {
                if (MatchesSerial(serial, blockedSerials[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool MatchesSerial(int serial, int entry)
        {
            // An entry above 65535 packs an inclusive range, with the first serial in the upper 16
            // bits and the last in the lower 16 bits. For example, 2*65536+10 = 131082 blocks
            // serials 2 to 10. Smaller entries must match exactly.
            if (entry > 65535)
            {
                int last = entry & 65535;

                int first = entry >> 16 & 65535;

                return serial >= first && serial <= last;
            }

            return serial == entry;
        }
    }
}
