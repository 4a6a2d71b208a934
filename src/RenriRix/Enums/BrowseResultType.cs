namespace RenriRix.Enums
{
    /// <summary>
    /// How the product browser closed.
    /// </summary>
    public enum BrowseResultType
    {
        Unknown,
        Insert,
        Cancelled
    }
}
