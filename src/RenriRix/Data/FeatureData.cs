namespace RenriRix.Data
{
    /// <summary>
    /// One feature of the cloud (or offline) configuration: its keys, its state and where its
    /// icons and help are found.
    /// </summary>
    public class FeatureData
    {
        public string Key { get; set; }

        public string ModuleKey { get; set; }

        public string FeatureGroupKey { get; set; }

        public string FeatureStackKey { get; set; }

        public string FeatureName { get; set; }

        public string ManufacturerName { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsVisible { get; set; }

        public bool IsEnabledByDefault { get; set; }

        public bool HasPlainEndpoint { get; set; }

        public string HelpKey { get; set; }

        public string IconUrl { get; set; }

        public string ManufacturerLogoUrl { get; set; }
    }
}
