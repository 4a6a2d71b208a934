namespace Microsoft.PluginUpdater
{
    /// <summary>Told the count of bytes downloaded so far.</summary>
    public interface IDownloadProgressListener
    {
        void CurrentProgressStatus(long progressBarValue);
    }
}
