namespace RenriRix.Enums
{
    /// <summary>
    /// The views the main window shows.
    /// </summary>
    public enum AppView
    {
        MultiInsert
    }
}
