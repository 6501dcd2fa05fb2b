using System;
using System.Security.Cryptography;
using System.Text;

namespace BradeBex
{
    /// <summary>
    /// The encoding of the licence server protocol: AES with a key that both sides derive from
    /// the same passphrase, carried as Base64 text.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// SHA-256 yields 32 bytes, so the key is an AES-256 key. It is computed once when the type
        /// is first used.
        /// </summary>
        private static readonly byte[] s_key = new SHA256Managed().ComputeHash(Encoding.UTF8.GetBytes("BradeBex activation"));
        /// <summary>
        /// MD5 yields 16 bytes, which matches the AES block size that the IV must have.
        /// </summary>
        private static readonly byte[] s_iv = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes("BradeBex activation"));

        public static string Encrypt(string text)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                // TransformFinalBlock adds the padding, so the cipher text is whole blocks before
                // Base64.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(string text)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // Text that is not Base64 throws FormatException. A different key or damaged data
                // usually throws CryptographicException when the padding is checked.
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Key = s_key;
            aes.IV = s_iv;
            return aes;
        }
    }
}
