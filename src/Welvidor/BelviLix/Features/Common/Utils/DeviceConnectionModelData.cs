using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    /// <summary>
    /// The standard connection data of a device connection, with the duct and flexible duct types
    /// to choose from and the duct type used last.
    /// </summary>
    public class DeviceConnectionModelData : StandardConnectionModelData
    {
        public List<CRevDuctType> DuctTypes { get; set; } = new List<CRevDuctType>();

        public List<CRevDuctType> FlexDuctTypes { get; set; } = new List<CRevDuctType>();

        public CRevDuctType LastUsedDuctType { get; set; }
    }
}
