using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DALSARIO.Utilities.Crypography
{
    /// <summary>
    /// AES encryption of short strings under a text key (16, 24 or 32 characters). The result is
    /// Base64 of a fresh random IV followed by the cipher text, so the same text encrypts
    /// differently each time; a null text is taken as empty.
    /// </summary>
    public static class AesOperation
    {
        public static string EncryptString(string key, string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        public static string DecryptString(string key, string cipherText)
        {
            var data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var stream = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (var crypto = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
