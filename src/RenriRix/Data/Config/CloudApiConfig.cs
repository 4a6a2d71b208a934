namespace RenriRix.Data.Config
{
    /// <summary>
    /// How the cloud product API is reached.
    /// </summary>
    public class CloudApiConfig
    {
        public string GetApplicationIdForDownload(DalneNexConnectionInfo info)
        {
            return info.ApplicationId;
        }
    }
}
