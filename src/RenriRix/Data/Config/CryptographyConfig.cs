using System;
using System.Security.Cryptography;
using System.Text;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The public key of the loaded configuration that reports are encrypted with, and its hash,
    /// which tells support which private key opens a report.
    /// </summary>
    public class CryptographyConfig
    {
        private readonly ConfigData data;

        public CryptographyConfig(ConfigData data)
        {
            this.data = data;
        }

        public string PublicEncryptionKey => data.PublicEncryptionKey;

        public string PublicEncryptionKeyHash
        {
            get
            {
                if (string.IsNullOrEmpty(PublicEncryptionKey))
                {
                    return null;
                }
                using SHA256 sha = SHA256.Create();
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(PublicEncryptionKey))).Replace("-", string.Empty);
            }
        }
    }
}
