using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace PdfiumViewer
{
    /// <summary>
    /// AES/ECB/PKCS7 with the 16-character key of the appSettings entry "AesKey" (the server uses the same key).
    /// </summary>
    public static class AesUtil
    {
        public static byte[] Encrypt(byte[] plain)
        {
            using (Aes aes = Create())
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                return t.TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        public static byte[] Decrypt(byte[] cipher)
        {
            using (Aes aes = Create())
            using (ICryptoTransform t = aes.CreateDecryptor())
            {
                return t.TransformFinalBlock(cipher, 0, cipher.Length);
            }
        }

        private static Aes Create()
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["AesKey"]);
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
