using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using DalneNex.Connect.Common.Enums;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Asks the update server for the latest version of the add-in and tells the user when a newer
    /// one is out. The server answers the version number as plain text.
    /// </summary>
    public class PluginUpdater
    {
        public string UpdateUrl { get; set; }

        /// <summary>
        /// Runs in the background; a failed check is logged and otherwise ignored.
        /// </summary>
        public Task TryCheckForUpdateAsync()
        {
            Version current = Assembly.GetExecutingAssembly().GetName().Version;
            return Task.Run(() =>
            {
                try
                {
                    using WebClient client = new WebClient();
                    string answer = client.DownloadString($"{UpdateUrl}?version={current}").Trim();
                    if (Version.Parse(answer) > current)
                    {
                        ErrorUtils.ShowInfoMessage($"A new version ({answer}) is available. The version in use is {current}.");
                    }
                }
                catch (Exception ex)
                {
                    ErrorUtils.LogMessage("Update check failed: " + ex.Message, ConnectErrorLevel.WARNING, ConnectErrorCode.ErrorPluginUpdaterFailed);
                }
            });
        }
    }
}
