using System;
using System.Linq;
using System.Security.Cryptography;

namespace PelbeTo.Utility
{
    /// <summary>
    /// Passwords are stored as base64 of a 16-byte salt followed by the 32-byte
    /// PBKDF2 (Rfc2898DeriveBytes) hash of the password with that salt.
    /// </summary>
    public static class Rfc2898
    {
        private const int SaltSize = 16;
        private const int HashSize = 32;
        private const int Iterations = 10000;

        public static bool ValidatePassword(string password, string storedPassword)
        {
            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(storedPassword))
            {
                return false;
            }
            byte[] stored = Convert.FromBase64String(storedPassword);
            if (stored.Length != SaltSize + HashSize)
            {
                return false;
            }
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, stored.Take(SaltSize).ToArray(), Iterations))
            {
                return pbkdf2.GetBytes(HashSize).SequenceEqual(stored.Skip(SaltSize));
            }
        }
    }
}
