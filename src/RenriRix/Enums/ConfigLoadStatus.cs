namespace RenriRix.Enums
{
    /// <summary>
    /// Where the configuration in use came from.
    /// </summary>
    public enum ConfigLoadStatus
    {
        NotLoaded,
        Offline,
        Online
    }
}
