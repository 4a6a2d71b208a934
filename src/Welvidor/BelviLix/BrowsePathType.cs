namespace Welvidor.BelviLix
{
    /// <summary>
    /// Whether a browsed path is a file or a folder.
    /// </summary>
    public enum BrowsePathType
    {
        File,
        Folder
    }
}
