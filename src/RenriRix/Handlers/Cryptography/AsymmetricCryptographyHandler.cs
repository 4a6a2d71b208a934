using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RenriRix.Handlers.Cryptography
{
    /// <summary>
    /// Encrypts text for the holder of the private key: the text with a fresh AES key, the AES key
    /// with the RSA public key. Result: base64 of key length, encrypted key, IV and cipher text.
    /// </summary>
    public class AsymmetricCryptographyHandler
    {
        private readonly string publicKeyXml;

        public AsymmetricCryptographyHandler(string publicKeyXml)
        {
            this.publicKeyXml = publicKeyXml;
        }

        public string Encrypt(string text)
        {
            using RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(publicKeyXml);
            using Aes aes = Aes.Create();
            byte[] encryptedKey = rsa.Encrypt(aes.Key, true);
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] cipher;
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            }
            using MemoryStream result = new MemoryStream();
            result.Write(BitConverter.GetBytes(encryptedKey.Length), 0, 4);
            result.Write(encryptedKey, 0, encryptedKey.Length);
            result.Write(aes.IV, 0, aes.IV.Length);
            result.Write(cipher, 0, cipher.Length);
            return Convert.ToBase64String(result.ToArray());
        }
    }
}
