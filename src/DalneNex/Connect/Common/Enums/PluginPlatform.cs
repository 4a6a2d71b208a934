namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// Available revit, autocad and bricscad platforms
    /// </summary>
    public enum PluginPlatform
    {
        /// <summary>
        /// Default when no platform has been set.
        /// </summary>
        NotDefined,
        Revit,
        AutoCAD,
        BricsCAD
    }
}
