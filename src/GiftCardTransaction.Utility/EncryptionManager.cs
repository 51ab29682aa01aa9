/*
 * Encrypts text with AES under a key stretched by PBKDF2 from the configured pass phrase and salt.
 * It returns base64 of a random IV followed by the ciphertext.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace GiftCardTransaction.Utility
{
    /// <summary>
    /// AES encryption of a text with a key derived from the gateway's pass phrase and salt (appSettings
    /// EncryptionPassPhrase and EncryptionSalt); the result is base64.
    /// </summary>
    public static class EncryptionManager
    {
        private static readonly string PassPhrase = ConfigurationManager.AppSettings["EncryptionPassPhrase"];
        /// <summary>
        /// Read once when the type loads; if EncryptionSalt is missing, GetBytes receives null and
        /// throws, so the type fails to initialize.
        /// </summary>
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["EncryptionSalt"]);

        public static string Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(PassPhrase, Salt, 1000))
            {
                // A 32-byte key selects AES-256; this Rfc2898DeriveBytes constructor uses
                // HMAC-SHA1 for its 1000 iterations.
                aes.Key = key.GetBytes(32);
                // A new IV on each call makes the output differ for the same input, so a decryptor
                // must take the first 16 bytes as the IV.
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    // For example, 5 UTF-8 bytes pad to one 16-byte block, giving 16 IV bytes plus
                    // 16 cipher bytes, which is 32 bytes or 44 base64 characters.
                    byte[] result = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(result, 0);
                    cipher.CopyTo(result, aes.IV.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }
    }
}
