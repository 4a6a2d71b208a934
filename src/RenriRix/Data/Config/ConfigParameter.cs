namespace RenriRix.Data.Config
{
    /// <summary>
    /// Where the configuration manager loads its configuration from: the cloud address and the
    /// offline copy shipped with the application.
    /// </summary>
    public class ConfigParameter
    {
        public string ConfigUrl { get; set; }

        /// <summary>
        /// Relative paths are taken from the application's folder.
        /// </summary>
        public string OfflineConfigFile { get; set; }
    }
}
