// Stand-in for the maker's CASCO.Encryption.CASEncrypt, which can't be had here: only the two
// members ToxPDX calls. AES with an HMAC over the result, text out as base64; its key is the
// stand-in's own and makes nothing the real library made readable.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CASCO.Encryption
{
    public static class CASEncrypt
    {
        private static readonly byte[] cipherKey = Derive("cipher");
        private static readonly byte[] macKey = Derive("mac");

        private static byte[] Derive(string purpose)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes("CASCO stand-in " + purpose + " key"));
            }
        }

        /// <summary>
        /// Encrypts the text. The last argument is passed as true by every caller; this stand-in
        /// has no other mode.
        /// </summary>
        public static string EncryptMemory(string text, bool flag)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = cipherKey;
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] body = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
                using (var hmac = new HMACSHA256(macKey))
                {
                    return Convert.ToBase64String(body.Concat(hmac.ComputeHash(body)).ToArray());
                }
            }
        }

        /// <summary>
        /// Decrypts text that EncryptMemory made; throws on any other text.
        /// </summary>
        public static string DecryptMemory(string text, bool flag)
        {
            byte[] data = Convert.FromBase64String(text);
            if (data.Length < 64)
            {
                throw new CryptographicException("Not an encrypted text.");
            }
            byte[] body = data.Take(data.Length - 32).ToArray();
            using (var hmac = new HMACSHA256(macKey))
            {
                if (!hmac.ComputeHash(body).SequenceEqual(data.Skip(body.Length)))
                {
                    throw new CryptographicException("Not an encrypted text.");
                }
            }
            using (var aes = Aes.Create())
            {
                aes.Key = cipherKey;
                aes.IV = body.Take(16).ToArray();
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(body, 16, body.Length - 16);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
