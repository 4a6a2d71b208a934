namespace RenriRix.Data
{
    /// <summary>
    /// What a ribbon button hands to the DalneNex service when it opens: the landing page and the
    /// feature it was started for.
    /// </summary>
    public class DalneNexConnectionInfo
    {
        public string LandingPageKey { get; set; }

        public string FeatureKey { get; set; }
    }
}
