namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// Ribbon contorl image size enum
    /// </summary>
    public enum RibbonImageSize
    {
        /// <summary>
        /// Default when no size has been set.
        /// </summary>
        Unknown,
        Small_16x16,
        Normal_32x32,
        Large_64x64,
        TooltipBanner
    }
}
