/*
 * Reads the feature list of the ConfigData it was built with, converting the stored JSON objects
 * into the caller's FeatureData type on every request.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The features of the loaded configuration.
    /// </summary>
    public class FeatureConfig
    {
        private readonly ConfigData data;

        public FeatureConfig(ConfigData data)
        {
            this.data = data;
        }

        public List<T> GetFeatures<T>() where T : FeatureData
        {
            // Converts every stored feature anew on each call and returns a new list.
            return data.Features.Select(f => f.ToObject<T>()).ToList();
        }

        public T GetFeature<T>(string key) where T : FeatureData
        {
            // Returns the first feature whose Key matches, or null when none does. All features
            // are converted first.
            return GetFeatures<T>().FirstOrDefault(f => f.Key == key);
        }
    }
}
