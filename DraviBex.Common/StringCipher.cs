/*
 * Encrypts a text with AES under a key derived by PBKDF2 from a fixed pass phrase and salt, so
 * every call uses the same key; a fresh random IV is written ahead of the cipher text, and both go
 * out as one Base64 string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DraviBex.Common
{
    /// <summary>
    /// Encrypts the license check's text with AES; the result (Base64 of IV and cipher text) travels in an HTTP body.
    /// </summary>
    public class StringCipher
    {
        private const string PassPhrase = "DraviBex license check";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("DraviBex.Common.StringCipher");

        public string Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(PassPhrase, Salt, 1000))
            {
                aes.Key = keyBytes.GetBytes(32);
                // The IV is new on each call, so the same text encrypts differently each time; a
                // reader takes the first 16 bytes as the IV.
                aes.GenerateIV();
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(plainBytes, 0, plainBytes.Length);
                        crypto.FlushFinalBlock();
                        return Convert.ToBase64String(stream.ToArray());
                    }
                }
            }
        }
    }
}
