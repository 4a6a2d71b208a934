/*
 * Builds the list of plugins to offer. It reads the program's source-server locations, takes the
 * stored source server or falls back to the first location, and downloads plugins.json from it. It
 * then keeps only the packs whose plugin is not loaded in the current AppDomain, or is loaded in a
 * lower version. SetProgramAndReadLocations must run before CheckPluginUpdates, because First
 * throws on the initially empty location list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using Newtonsoft.Json;

namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>
    /// The plugins of the source server (its plugins.json) that are not loaded yet (Install) or are loaded
    /// in an older version (Update).
    /// </summary>
    public class PluginUpdates
    {
        private IList<string> locations = new List<string>();

        public List<PluginLocalizDisplayModel> AllPluginDisplayList { get; private set; } = new List<PluginLocalizDisplayModel>();

        public void SetProgramAndReadLocations(string program)
        {
            var locationReader = new LocationReader { Program = program };
            locationReader.ReadLocations();
            locations = locationReader.GetLocations();
        }

        /// <summary>Reads the chosen source server (the first location when none is chosen).</summary>
        public void CheckPluginUpdates()
        {
            var sourceServer = new SettingsStorage().SourceServer;
            // A stored server that no longer appears in the locations file is replaced by the
            // first location, just like a missing one.
            if (sourceServer == null || !locations.Contains(sourceServer))
                sourceServer = locations.First();

            string json;
            using (var client = new WebClient())
                json = client.DownloadString(new Uri(new Uri(sourceServer), "plugins.json"));

            // Keyed by simple assembly name; when several versions are loaded the highest counts,
            // e.g. 1.2 and 1.4 loaded against a pack of 1.3 leaves that pack out.
            var loaded = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName())
                .GroupBy(n => n.Name).ToDictionary(g => g.Key, g => g.Max(n => n.Version));

            AllPluginDisplayList = JsonConvert.DeserializeObject<List<PluginLocalizInstallPack>>(json)
                .Where(pack => !loaded.TryGetValue(pack.PluginName, out var version) || version < Version.Parse(pack.Version))
                .Select(pack => new PluginLocalizDisplayModel
                {
                    Name = pack.PluginName,
                    PluginType = pack.PluginType,
                    PluginStatus = loaded.ContainsKey(pack.PluginName) ? PluginStatus.Update : PluginStatus.Install,
                    PluginLocalizInstallPack = pack
                })
                .ToList();
        }
    }
}
