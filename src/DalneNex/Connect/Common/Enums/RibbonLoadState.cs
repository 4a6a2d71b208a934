namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// Ribbon contorl project load state - on new invoke reloads project data
    /// </summary>
    public enum RibbonLoadState
    {
        /// <summary>
        /// Default when no load state has been set.
        /// </summary>
        Unknown,
        NotLoaded,
        Loaded,
    }
}
