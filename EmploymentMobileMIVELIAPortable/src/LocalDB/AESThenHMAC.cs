/*
 * Encrypts and decrypts UTF-8 text with two separate 32-byte keys, one for AES-CBC and one for
 * HMAC-SHA256, which CheckKeys validates on each call. SimpleEncrypt, reached directly or through
 * SimpleEncryptJSONObject after Json.NET serialisation, encrypts with a fresh IV on an Aes from
 * CreateAes, packs IV and ciphertext into one buffer and writes the HMAC of both after them.
 * SimpleDecrypt checks the length, recomputes and compares that HMAC, and decrypts only once it
 * matches.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.LocalDB
{
    /// <summary>
    /// Encrypt-then-MAC of text: AES-256-CBC with a random IV, then HMAC-SHA256 over IV and
    /// ciphertext. The result is Base64 of IV | ciphertext | tag. Decrypting checks the tag first
    /// and returns null when it does not match (altered text or other keys).
    /// </summary>
    public static class AESThenHMAC
    {
        public const int KeyByteSize = 32;
        private const int IvByteSize = 16;
        private const int TagByteSize = 32;

        public static byte[] NewKey()
        {
            var key = new byte[KeyByteSize];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(key);
            return key;
        }

        public static string SimpleEncryptJSONObject(object value, byte[] cryptKey, byte[] authKey)
        {
            // A null value serialises to the JSON text null, so it is encrypted rather than
            // rejected.
            return SimpleEncrypt(JsonConvert.SerializeObject(value), cryptKey, authKey);
        }

        public static string SimpleEncrypt(string secretMessage, byte[] cryptKey, byte[] authKey)
        {
            CheckKeys(cryptKey, authKey);
            if (secretMessage == null)
                throw new ArgumentNullException(nameof(secretMessage));

            using (var aes = CreateAes(cryptKey))
            {
                // A new random IV on each call makes the same text encrypt to different output
                // each time.
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(secretMessage);
                byte[] cipher;
                using (var encryptor = aes.CreateEncryptor())
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);

                // PKCS7 always pads to the next whole block, so e.g. a 5-byte message gives 16
                // bytes of ciphertext and a 16+16+32 = 64-byte payload.
                var payload = new byte[IvByteSize + cipher.Length + TagByteSize];
                Buffer.BlockCopy(aes.IV, 0, payload, 0, IvByteSize);
                Buffer.BlockCopy(cipher, 0, payload, IvByteSize, cipher.Length);
                using (var hmac = new HMACSHA256(authKey))
                {
                    // The HMAC covers the IV as well as the ciphertext, so a changed IV also fails
                    // the check.
                    var tag = hmac.ComputeHash(payload, 0, IvByteSize + cipher.Length);
                    Buffer.BlockCopy(tag, 0, payload, IvByteSize + cipher.Length, TagByteSize);
                }
                return Convert.ToBase64String(payload);
            }
        }

        public static string SimpleDecrypt(string encryptedMessage, byte[] cryptKey, byte[] authKey)
        {
            CheckKeys(cryptKey, authKey);
            if (string.IsNullOrEmpty(encryptedMessage))
                throw new ArgumentException("Encrypted message required", nameof(encryptedMessage));

            var payload = Convert.FromBase64String(encryptedMessage);
            var cipherLength = payload.Length - IvByteSize - TagByteSize;
            // Valid ciphertext is a whole, non-zero number of 16-byte blocks; e.g. a 64-byte
            // payload leaves 16 and passes, while 60 leaves 12 and gives null.
            if (cipherLength < IvByteSize || cipherLength % IvByteSize != 0)
                return null;

            using (var hmac = new HMACSHA256(authKey))
            {
                var tag = hmac.ComputeHash(payload, 0, IvByteSize + cipherLength);
                // FixedTimeEquals takes the same time wherever the bytes differ, so timing does
                // not show how much of the tag matched.
                if (!CryptographicOperations.FixedTimeEquals(tag, new ReadOnlySpan<byte>(payload, IvByteSize + cipherLength, TagByteSize)))
                    return null;
            }

            using (var aes = CreateAes(cryptKey))
            {
                var iv = new byte[IvByteSize];
                Buffer.BlockCopy(payload, 0, iv, 0, IvByteSize);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(payload, IvByteSize, cipherLength));
            }
        }

        private static Aes CreateAes(byte[] key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key;
            return aes;
        }

        private static void CheckKeys(byte[] cryptKey, byte[] authKey)
        {
            if (cryptKey == null || cryptKey.Length != KeyByteSize)
                throw new ArgumentException($"Key needs to be {KeyByteSize * 8} bit", nameof(cryptKey));
            if (authKey == null || authKey.Length != KeyByteSize)
                throw new ArgumentException($"Key needs to be {KeyByteSize * 8} bit", nameof(authKey));
        }
    }
}
