namespace RenriRix.Data.Config
{
    /// <summary>
    /// The service addresses of the loaded configuration, by key.
    /// </summary>
    public class EndpointConfig
    {
        private const string DefaultHelpKey = "Help";

        private readonly ConfigData data;

        public EndpointConfig(ConfigData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Null when the configuration has no address under the key.
        /// </summary>
        public string GetUrl(string key)
        {
            return key != null && data.Endpoints.TryGetValue(key, out string url) ? url : null;
        }

        public string GetDefaultHelpUrl()
        {
            return GetUrl(DefaultHelpKey);
        }
    }
}
