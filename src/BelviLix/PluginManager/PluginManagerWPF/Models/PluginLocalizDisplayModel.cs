using BelviLix.PluginManager.PluginManagerLib;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
    /// <summary>A row of the plugin list: the plugin, what to do with it and the result of doing it.</summary>
    public class PluginLocalizDisplayModel
    {
        public string Name { get; set; }

        public string PluginType { get; set; }

        public PluginStatus PluginStatus { get; set; }

        public ErrorCodes ErrorCode { get; set; }

        public PluginLocalizInstallPack PluginLocalizInstallPack { get; set; }
    }
}
