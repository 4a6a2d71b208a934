namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>A plugin's installer as the source server lists it.</summary>
    public class PluginLocalizInstallPack
    {
        public string PluginName { get; set; }

        public string PluginType { get; set; }

        public string Version { get; set; }

        public string FileName { get; set; }

        public long FileSize { get; set; }

        public string URL { get; set; }
    }
}
