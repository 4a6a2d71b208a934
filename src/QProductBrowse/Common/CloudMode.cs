namespace QProductBrowse.Common
{
    /// <summary>Where the browser reads its products: the local folder or the cloud (web) folder.</summary>
    public enum CloudMode
    {
        Local,
        Cloud
    }
}
