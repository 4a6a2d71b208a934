using Microsoft.Win32;
using RenriRix.Enums;

namespace RenriRix
{
    /// <summary>
    /// The user's settings, kept in the registry (HKCU\Software\RenriRix), one value a setting.
    /// </summary>
    public static class SettingsManager
    {
        private const string KeyPath = @"Software\RenriRix";

        public static bool TryGetSetting(Setting setting, out string value)
        {
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath);
            value = key?.GetValue(setting.ToString()) as string;
            return value != null;
        }
    }
}
