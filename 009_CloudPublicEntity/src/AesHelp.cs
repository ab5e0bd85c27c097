/*
 * Encrypts and decrypts text with AES (Rijndael with a 128-bit block) in CBC mode with PKCS7
 * padding, and exchanges ciphertext as Base64 strings. Both methods derive the key from the same
 * embedded string and the IV from that key's first 16 bytes, so a value produced by Eecode
 * round-trips through Decode only while the two derivations stay identical. A failure in any step
 * is rethrown as a plain Exception with a prefixed message.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// Aes 加密
    /// </summary>
    public class AesHelp
    {
        /// <summary>
        /// Aes解密
        /// </summary>
        /// <param name="secretContent"></param>
        /// <returns></returns>
        public string Decode(string secretContent)
        {
            string key = "AES_KEY_PLACEHOLDER_32_BYTES_000";
            string Description = "";
            try
            {
                byte[] bKey = Encoding.UTF8.GetBytes(key);

                RijndaelManaged dd = new RijndaelManaged();
                dd.Mode = CipherMode.CBC;
                dd.Padding = PaddingMode.PKCS7;
                dd.KeySize = 128;
                dd.BlockSize = 128;
                dd.Key = bKey;
                byte[] ivByte = new byte[16];
                // The IV is the first 16 key bytes, so it is fixed for a given key; the key string
                // must encode to at least 16 UTF-8 bytes or Array.Copy throws.
                Array.Copy(bKey, ivByte, 16);
                dd.IV = ivByte;
                // Input must be valid Base64; a FormatException here, or a padding
                // CryptographicException from TransformFinalBlock on a wrong key or truncated
                // data, ends in the catch below.
                byte[] secretBytes = Convert.FromBase64String(secretContent);
                ICryptoTransform decryptTo = dd.CreateDecryptor();
                byte[] decryptResult = decryptTo.TransformFinalBlock(secretBytes, 0, secretBytes.Length);
                Description = Encoding.UTF8.GetString(decryptResult);

            }
            catch (Exception ex)
            {
                // Only the inner message is kept; the original exception is not attached, so
                // callers lose its type and stack trace.
                throw new Exception("解密出错," + ex.Message);
            }

            return Description;
        }
        /// <summary>
        /// Aes加密
        /// </summary>
        /// <param name="secretContent"></param>
        /// <returns></returns>
        public string Eecode(string secretContent)
        {
            string key = "AES_KEY_PLACEHOLDER_32_BYTES_000";
            string Description = "";
            try
            {
                byte[] bKey = Encoding.UTF8.GetBytes(key);
                // A null secretContent makes GetBytes throw, which surfaces as the wrapped
                // encryption error; an empty string still yields one full 16-byte padding block.
                byte[] bContent = Encoding.UTF8.GetBytes(secretContent);
                RijndaelManaged dd = new RijndaelManaged();
                dd.Mode = CipherMode.CBC;
                dd.Padding = PaddingMode.PKCS7;
                dd.KeySize = 128;
                dd.BlockSize = 128;
                dd.Key = bKey;
                byte[] ivByte = new byte[16];
                Array.Copy(bKey, ivByte, 16);
                dd.IV = ivByte;
                ICryptoTransform encryptTo = dd.CreateEncryptor();
                byte[] encrypt = encryptTo.TransformFinalBlock(bContent, 0, bContent.Length);
                // Output length is the padded length, e.g. 20 UTF-8 bytes pad to 32, which Base64
                // renders as 44 characters.
                Description = Convert.ToBase64String(encrypt, 0, encrypt.Length);

            }
            catch (Exception ex)
            {
                throw new Exception("加密出错," + ex.Message);
            }

            return Description;
        }
    }
}
