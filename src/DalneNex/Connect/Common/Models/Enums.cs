namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// Ceiling product type
    /// </summary>
    public enum CeilingProductType
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a valid ceiling product type.
        /// </summary>
        ExtractDevice = 1,
        SupplyDevice,
        Ozonator,
        AirGrip,
        Panel,
        Luminaire,
    }

    /// <summary>
    /// Hood device type
    /// </summary>
    public enum HoodDeviceType
    {
        /// <summary>
        /// 0 is reserved for an unset hood type.
        /// </summary>
        Undefined = 0,
        Main,
        Extract,
        Supply
    }
}
