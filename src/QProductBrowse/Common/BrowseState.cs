namespace QProductBrowse.Common
{
    /// <summary>The browser's tab in use: the product tree or the search.</summary>
    internal enum BrowseState
    {
        Normal,
        Search
    }
}
