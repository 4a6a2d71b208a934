using System;
using BelviLix.Plugins.Extensions;

namespace BelviLix.Plugins.Models
{
    /// <summary>
    /// The customer-specific data of the plugin: application name and version, the selection tool
    /// login and project link, and the selection tool's address.
    /// </summary>
    public class CustomerData
    {
        public static CustomerData CustomerSpecificData { get; set; } = new CustomerData();

        public string ApplicationName { get; set; }

        public Version PluginAppVersion { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public ProjectLinkInfo ProjectLinkInfo { get; set; } = new ProjectLinkInfo();

        /// <summary>The selection tool service; this machine unless set otherwise.</summary>
        public string SelectionToolUrl { get; set; } = "http://127.0.0.1:5083/selectiontool/";

        /// <summary>For example "BelviLix Plugin 2.1", or the name alone when no version is known.</summary>
        public string GetApplicationNameVersion()
        {
            return PluginAppVersion == null ? ApplicationName : $"{ApplicationName} {PluginAppVersion.ToStringType(".", 1)}";
        }
    }
}
