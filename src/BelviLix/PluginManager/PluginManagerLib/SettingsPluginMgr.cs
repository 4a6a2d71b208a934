namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>The plugin manager's host program and issue; this add-in runs in Revit.</summary>
    public static class SettingsPluginMgr
    {
        public static Platform Platform { get; set; } = Platform.MCREV;

        public static Issue Issue { get; set; } = Issue.ALL_ISSUES;
    }
}
