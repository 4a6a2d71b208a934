using RenriRix.Interfaces;

namespace RenriRix.Data
{
    /// <summary>
    /// What a ribbon button hands to the DalneNex service when it opens: the landing page and the
    /// feature it was started for, and who downloads the products for which platform.
    /// </summary>
    public class DalneNexConnectionInfo : IDalneNexSearchProductsArgs
    {
        public const string BelviLixApplicationId = "belvilix19";

        public const string DalneNexApplicationId = "dalnenex";

        public const string SelectionToolLandingPageKey = "SelectionTool";

        public string LandingPageKey { get; set; }

        public string FeatureKey { get; set; }

        /// <summary>
        /// The platform the product data is asked for (e.g. "revit").
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// BelviLix users download with a token (belvilix19), others with a DalneNex authorization
        /// header (dalnenex).
        /// </summary>
        public string ApplicationId { get; set; } = DalneNexApplicationId;

        public bool CreateSizeDatabase { get; set; }

        public bool CreateFamilyDatabase { get; set; }

        public bool IsBelviLixUser() => ApplicationId == BelviLixApplicationId;

        public bool IsSelectionTool() => LandingPageKey == SelectionToolLandingPageKey;
    }
}
