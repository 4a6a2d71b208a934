/*
 * Keeps the plugin manager's settings as string values under one current-user registry key. It
 * reads and writes the registry on every property access instead of caching. The source server and
 * install path are stored as given, while the discipline flags go through GetBool and SetBool as
 * the text of a bool.
 */
using System;
using System.IO;
using BelviLix.PluginManager.PluginManagerLib;
using Microsoft.Win32;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
    /// <summary>The plugin manager's settings, kept under HKCU\Software\Welvidor Oy\Plugin Manager.</summary>
    public class SettingsStorage
    {
        /// <summary>
        /// Registry.GetValue and SetValue take the full path including the hive; GetValue returns
        /// null here when either the key or the value is absent, and SetValue creates the key if
        /// needed.
        /// </summary>
        private const string KeyName = @"HKEY_CURRENT_USER\Software\Welvidor Oy\Plugin Manager";

        /// <summary>The host program, e.g. "MCREV".</summary>
        public string PlatformType => SettingsPluginMgr.Platform.ToString();

        /// <summary>The chosen source server; null until one is chosen.</summary>
        public string SourceServer { get => (string)Registry.GetValue(KeyName, nameof(SourceServer), null); set => Registry.SetValue(KeyName, nameof(SourceServer), value); }

        /// <summary>Where installers are downloaded; the temporary folder until changed.</summary>
        public string PluginInstallPath { get => (string)Registry.GetValue(KeyName, nameof(PluginInstallPath), null) ?? Path.GetTempPath(); set => Registry.SetValue(KeyName, nameof(PluginInstallPath), value); }

        /// <summary>
        /// Each discipline flag reads false until it is first set.
        /// </summary>
        public bool Ventilation { get => GetBool(nameof(Ventilation)); set => SetBool(nameof(Ventilation), value); }

        public bool HeatingAndPiping { get => GetBool(nameof(HeatingAndPiping)); set => SetBool(nameof(HeatingAndPiping), value); }

        public bool Sewerage { get => GetBool(nameof(Sewerage)); set => SetBool(nameof(Sewerage), value); }

        public bool Sprinklers { get => GetBool(nameof(Sprinklers)); set => SetBool(nameof(Sprinklers), value); }

        public bool Electrical { get => GetBool(nameof(Electrical)); set => SetBool(nameof(Electrical), value); }

        public bool TeleData { get => GetBool(nameof(TeleData)); set => SetBool(nameof(TeleData), value); }

        public bool BuildingAutomation { get => GetBool(nameof(BuildingAutomation)); set => SetBool(nameof(BuildingAutomation), value); }

        public bool Room { get => GetBool(nameof(Room)); set => SetBool(nameof(Room), value); }

        public bool SystemDesigner { get => GetBool(nameof(SystemDesigner)); set => SetBool(nameof(SystemDesigner), value); }

        public bool CircuitDesigner { get => GetBool(nameof(CircuitDesigner)); set => SetBool(nameof(CircuitDesigner), value); }

        private static bool GetBool(string name)
        {
            // Only the text True or False (in any case) parses; a missing value, a non-string
            // value or any other text reads as false.
            return bool.TryParse(Registry.GetValue(KeyName, name, null) as string, out var value) && value;
        }

        private static void SetBool(string name, bool value)
        {
            // Stored as the text True or False, which GetBool reads back.
            Registry.SetValue(KeyName, name, value.ToString());
        }
    }
}
