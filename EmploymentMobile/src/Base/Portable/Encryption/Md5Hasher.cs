/*
 * Hashes a string's UTF-8 bytes with MD5 and renders the 16-byte digest as 32 lowercase hex
 * characters. Verification rehashes the input and compares without regard to case, so an uppercase
 * stored hash still matches.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Employment.Mobile.Base.Portable.Encryption
{
    public static class Md5Hasher
    {
        public static string CreateMd5Hash(string source)
        {
            using (var md5 = MD5.Create())
            {
                var data = md5.ComputeHash(Encoding.UTF8.GetBytes(source));
                var sBuilder = new StringBuilder();
                for (var i = 0; i < data.Length; i++)
                {
                    // "x2" pads each byte to two digits, so 10 becomes "0a".
                    sBuilder.Append(data[i].ToString("x2"));
                }

                return sBuilder.ToString();
            }
        }

        public static bool VerifyMd5Hash(string input, string hash)
        {
            var inputHash = CreateMd5Hash(input);
            return inputHash.Equals(hash, StringComparison.OrdinalIgnoreCase);
        }
    }
}
