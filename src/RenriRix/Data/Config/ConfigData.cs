using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The configuration as the cloud serves it (and as the offline copy holds it): service
    /// endpoints by key, the feature list, where reports go and the key they are encrypted with.
    /// </summary>
    public class ConfigData
    {
        public Dictionary<string, string> Endpoints { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Kept as JSON, so that each caller reads the features as its own FeatureData type.
        /// </summary>
        public List<JObject> Features { get; set; } = new List<JObject>();

        public string SupportEmailAddress { get; set; }

        /// <summary>
        /// RSA public key (XML) that issue reports' debug data is encrypted with.
        /// </summary>
        public string PublicEncryptionKey { get; set; }
    }
}
