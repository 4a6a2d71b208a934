using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// What every Connect application and module reads from its settings file
    /// (Settings/&lt;name&gt;.json next to the add-in).
    /// </summary>
    public class CommonSettings
    {
        public string AppName { get; set; }

        /// <summary>
        /// True: the ribbon is built from the settings alone and the configuration is applied to it
        /// later, in the background.
        /// </summary>
        public bool LoadUIOnIdle { get; set; }

        public PluginUpdater PluginUpdater { get; set; }

        public List<Button> Buttons { get; set; } = new List<Button>();

        public static string GetSettingsPath(string name)
        {
            string folder = Path.GetDirectoryName(new Uri(typeof(CommonSettings).Assembly.CodeBase).LocalPath);
            return Path.Combine(folder, "Settings", name + ".json");
        }

        /// <summary>
        /// Fills these settings from the settings file of the given name.
        /// </summary>
        protected void Load(string name)
        {
            JsonConvert.PopulateObject(File.ReadAllText(GetSettingsPath(name)), this);
        }

        public static T Load<T>(string name) where T : CommonSettings
        {
            T settings = Activator.CreateInstance<T>();
            settings.Load(name);
            return settings;
        }
    }
}
