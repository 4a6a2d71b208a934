using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The configuration as the cloud serves it (and as the offline copy holds it): service
    /// endpoints by key and the feature list.
    /// </summary>
    public class ConfigData
    {
        public Dictionary<string, string> Endpoints { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Kept as JSON, so that each caller reads the features as its own FeatureData type.
        /// </summary>
        public List<JObject> Features { get; set; } = new List<JObject>();
    }
}
