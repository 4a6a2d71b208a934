namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>Installer exit codes (Windows Installer's numbers).</summary>
    public enum ErrorCodes
    {
        ERROR_SUCCESS = 0,
        ERROR_INSTALL_USEREXIT = 1602,
        ERROR_FAULT = 1603,
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010
    }
}
