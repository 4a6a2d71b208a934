namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>Install: the plugin is not loaded yet; Update: an older version is loaded.</summary>
    public enum PluginStatus
    {
        Install,
        Update
    }
}
