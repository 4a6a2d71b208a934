namespace RenriRix.Enums
{
    /// <summary>
    /// The user's settings that the controller keeps (SettingsManager).
    /// </summary>
    public enum Setting
    {
        BrandedRecentlyUsed
    }
}
