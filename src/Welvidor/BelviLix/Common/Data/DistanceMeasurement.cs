using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// A distance (an offset of the curve drawing's starting position), kept in Revit's internal
    /// length unit and read or made in any length unit.
    /// </summary>
    public class DistanceMeasurement
    {
        private readonly double m_internal;

        public DistanceMeasurement(double internalDistance)
        {
            m_internal = internalDistance;
        }

        public static DistanceMeasurement Zero { get; } = new DistanceMeasurement(0.0);

        public bool IsZero => m_internal == 0.0;

        /// <summary>The distance in the given unit.</summary>
        public double Distance(ForgeTypeId unit) => UnitUtils.ConvertFromInternalUnits(m_internal, unit);

        /// <summary>A new measurement of the given distance, given in the given unit.</summary>
        public DistanceMeasurement NewByDistange(double distance, ForgeTypeId unit) => new DistanceMeasurement(UnitUtils.ConvertToInternalUnits(distance, unit));
    }
}
