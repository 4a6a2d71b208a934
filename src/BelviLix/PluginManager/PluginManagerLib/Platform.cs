namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>The host program: MCACA for AutoCAD, MCREV for Revit.</summary>
    public enum Platform
    {
        MCACA,
        MCREV
    }
}
