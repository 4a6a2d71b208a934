using Welvidor.BelviLix.Common.Data.Parameters;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// Data common to space design element families.
    /// </summary>
    public interface ISpaceDesignData
    {
        /// <summary>
        /// Gets space design heating load in some unit.
        /// </summary>
        double DesignHeatingLoad { get; }

        /// <summary>
        /// Gets space design heating temperature in some unit.
        /// </summary>
        double DesignHeatingTemperature { get; }

        /// <summary>
        /// Gets space design cooling temperature in some unit.
        /// </summary>
        double DesignCoolingTemperature { get;}   
    }
}
