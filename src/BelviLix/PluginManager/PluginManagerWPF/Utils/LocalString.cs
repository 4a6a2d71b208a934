using BelviLix.PluginManager.PluginManagerLib.Properties;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
    public static class LocalString
    {
        /// <summary>The plugin manager's string with this id.</summary>
        public static string Get(string id)
        {
            return Resources.ResourceManager.GetString(id);
        }
    }
}
