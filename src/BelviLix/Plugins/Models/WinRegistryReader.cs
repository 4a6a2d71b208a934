using Microsoft.Win32;

namespace BelviLix.Plugins.Models
{
    public static class WinRegistryReader
    {
        /// <summary>Writes a string value; keyName is the full key path, e.g. "HKEY_CURRENT_USER\\SOFTWARE\\…".</summary>
        public static void WriteToRegistry(string keyName, string valueName, string value)
        {
            Registry.SetValue(keyName, valueName, value);
        }
    }
}
