/*
 * Decrypts Base64 text laid out as a 12-byte nonce, AES-GCM ciphertext and a 16-byte tag, using a
 * 32-byte key such as NewKey makes. SimpleDecrypt checks the key, takes the nonce off the front,
 * gets a BouncyCastle GCM cipher from CreateCipher and returns the UTF-8 text, or null when the
 * payload is too short or the tag fails.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace Employment.Mobile.MIVELIA.Portable.LocalDB
{
    /// <summary>
    /// AES-256-GCM of text, the token encryption used before AESThenHMAC. The result is Base64 of
    /// nonce (12 bytes) | ciphertext | tag (16 bytes). Decrypting returns null when the tag does
    /// not match. BouncyCastle does the GCM, since the platform AesGcm is not on every runtime.
    /// </summary>
    public static class AESGCM
    {
        public const int KeyByteSize = 32;
        private const int NonceByteSize = 12;
        private const int TagBitSize = 128;

        public static byte[] NewKey()
        {
            var key = new byte[KeyByteSize];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(key);
            return key;
        }

        public static string SimpleDecrypt(string encryptedMessage, byte[] key)
        {
            CheckKey(key);
            if (string.IsNullOrEmpty(encryptedMessage))
                throw new ArgumentException("Encrypted message required", nameof(encryptedMessage));

            // Text that is not Base64 makes FromBase64String throw FormatException, which is not
            // caught here, unlike a bad tag.
            var payload = Convert.FromBase64String(encryptedMessage);
            // Under 28 bytes (12 nonce plus 16 tag) there is no room for a tag, so this counts as
            // a failed message and gives null.
            if (payload.Length < NonceByteSize + TagBitSize / 8)
                return null;

            var nonce = new byte[NonceByteSize];
            Buffer.BlockCopy(payload, 0, nonce, 0, NonceByteSize);
            var cipher = CreateCipher(false, key, nonce);
            // For decryption GetOutputSize leaves out the tag, so e.g. 40 bytes after the nonce
            // give a 24-byte buffer.
            var plain = new byte[cipher.GetOutputSize(payload.Length - NonceByteSize)];
            try
            {
                var length = cipher.ProcessBytes(payload, NonceByteSize, payload.Length - NonceByteSize, plain, 0);
                // DoFinal checks the tag and throws InvalidCipherTextException on a mismatch;
                // length counts only the bytes actually written.
                length += cipher.DoFinal(plain, length);
                return Encoding.UTF8.GetString(plain, 0, length);
            }
            catch (InvalidCipherTextException)
            {
                return null;
            }
        }

        private static GcmBlockCipher CreateCipher(bool forEncryption, byte[] key, byte[] nonce)
        {
            var cipher = new GcmBlockCipher(new AesEngine());
            cipher.Init(forEncryption, new AeadParameters(new KeyParameter(key), TagBitSize, nonce));
            return cipher;
        }

        private static void CheckKey(byte[] key)
        {
            if (key == null || key.Length != KeyByteSize)
                throw new ArgumentException($"Key needs to be {KeyByteSize * 8} bit", nameof(key));
        }
    }
}
