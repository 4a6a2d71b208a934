/*
 * Exposes the plugin manager's localized strings as static properties. Each property looks up the
 * resource of the same name through one shared ResourceManager, so the text follows the current UI
 * culture.
 */
using System.Resources;

namespace BelviLix.PluginManager.PluginManagerLib.Properties
{
    /// <summary>The strings of Resources.resx.</summary>
    public static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resources' manifest name; if it does not, each
        /// getter throws MissingManifestResourceException on its first lookup rather than at
        /// startup.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager("BelviLix.PluginManager.PluginManagerLib.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// nameof keeps each key equal to its property name, so renaming a property needs the same
        /// rename of the entry in Resources.resx.
        /// </summary>
        public static string ApplicationName => ResourceManager.GetString(nameof(ApplicationName));

        public static string CheckingPlugins => ResourceManager.GetString(nameof(CheckingPlugins));

        public static string CheckingUpdates => ResourceManager.GetString(nameof(CheckingUpdates));

        public static string DownloadingPlugin => ResourceManager.GetString(nameof(DownloadingPlugin));

        public static string DownloadReady => ResourceManager.GetString(nameof(DownloadReady));

        public static string ErrorsWhenInstallingFile => ResourceManager.GetString(nameof(ErrorsWhenInstallingFile));

        public static string ErrorsWhenUpdatingFile => ResourceManager.GetString(nameof(ErrorsWhenUpdatingFile));

        public static string Install => ResourceManager.GetString(nameof(Install));

        public static string InstallationComplete => ResourceManager.GetString(nameof(InstallationComplete));

        public static string InstallationProcessInterrupted => ResourceManager.GetString(nameof(InstallationProcessInterrupted));

        public static string InstallingCompleteWithErrors => ResourceManager.GetString(nameof(InstallingCompleteWithErrors));

        /// <summary>
        /// A key missing from an existing resource set makes its getter return null instead of
        /// throwing.
        /// </summary>
        public static string NotificationRestartMcAca => ResourceManager.GetString(nameof(NotificationRestartMcAca));

        public static string NotificationRestartMcRevit => ResourceManager.GetString(nameof(NotificationRestartMcRevit));

        public static string Plugin => ResourceManager.GetString(nameof(Plugin));

        public static string RestartAcadBeforePluginUpdate => ResourceManager.GetString(nameof(RestartAcadBeforePluginUpdate));

        public static string RestartMcAcaBeforeUsingPlugin => ResourceManager.GetString(nameof(RestartMcAcaBeforeUsingPlugin));

        public static string RestartMcRevitBeforeUsingPlugin => ResourceManager.GetString(nameof(RestartMcRevitBeforeUsingPlugin));

        public static string RestartRevitBeforePluginUpdate => ResourceManager.GetString(nameof(RestartRevitBeforePluginUpdate));

        public static string SuccessfulInstalled => ResourceManager.GetString(nameof(SuccessfulInstalled));

        /// <summary>
        /// Adding a string needs both a resx entry and a matching property here.
        /// </summary>
        public static string UpdatingCompleteWithErrors => ResourceManager.GetString(nameof(UpdatingCompleteWithErrors));
    }
}
