/*
 * Reads a user flag from the registry afresh on each access, opening and disposing the key every
 * time; nothing is cached.
 */
using Microsoft.Win32;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The user's choices kept in the registry (HKCU\Software\RenriRix).
    /// </summary>
    public class RegistryConfig
    {
        private const string KeyPath = @"Software\RenriRix";

        public bool PreferRfa
        {
            get
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath);
                // A missing key or value, or text that does not parse as a boolean, gives false.
                return bool.TryParse(key?.GetValue(nameof(PreferRfa))?.ToString(), out bool value) && value;
            }
        }
    }
}
