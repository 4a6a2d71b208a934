/*
 * Translates between the MrvUnits identifiers and Revit's ForgeTypeId values. One pair of
 * converters works on quantity kinds: MrvUnitTypeId to and from Revit specs. The other pair works
 * on concrete units: qpdUnit.unitId to and from Revit units. Unmapped input becomes null in the
 * Revit direction, and MRV_UT_UNDEFINED or UNIT_NO in the other. The unit pair is not symmetric,
 * because DUTToQpdunit recognizes more units than qpdunitToDUT can produce. For example, Amperes
 * becomes UNIT_A, but UNIT_A converts back to null.
 */
using Autodesk.Revit.DB;
using MrvUnits;

namespace Welvidor.BelviLix {
    public partial class CRevUnitUtils {
        /// <summary>
        /// Covers five kinds, for example MRV_UT_POWER_W becomes SpecTypeId.HvacPower. Any other
        /// value, including MRV_UT_UNDEFINED, leaves the switch and returns null, so callers must
        /// check before handing the result to Revit.
        /// </summary>
        public static ForgeTypeId mrvUnitTypeToUT(MrvUnitTypeId type) {
            switch (type) {
                case MrvUnitTypeId.MRV_UT_AIRFLOWRATE_M3_PER_S:
                    return SpecTypeId.AirFlow;
                case MrvUnitTypeId.MRV_UT_PRESSURE_PA:
                    return SpecTypeId.HvacPressure;
                case MrvUnitTypeId.MRV_UT_FLOWRATE_L_PER_S:
                    return SpecTypeId.Flow;
                case MrvUnitTypeId.MRV_UT_PIPING_PRESSURE_KPA:
                    return SpecTypeId.PipingPressure;
                case MrvUnitTypeId.MRV_UT_POWER_W:
                    return SpecTypeId.HvacPower;
            }
            return null;
        }

        /// <summary>
        /// Inverse of mrvUnitTypeToUT over the same five pairs, so those round-trip unchanged. Any
        /// other spec yields MRV_UT_UNDEFINED instead of throwing.
        /// </summary>
        public static MrvUnitTypeId UTToMrvUnitType(ForgeTypeId spec) {
            if (spec == SpecTypeId.HvacPressure) {
                return MrvUnitTypeId.MRV_UT_PRESSURE_PA;
            }
            if (spec == SpecTypeId.PipingPressure) {
                return MrvUnitTypeId.MRV_UT_PIPING_PRESSURE_KPA;
            }
            if (spec == SpecTypeId.AirFlow) {
                return MrvUnitTypeId.MRV_UT_AIRFLOWRATE_M3_PER_S;
            }
            if (spec == SpecTypeId.Flow) {
                return MrvUnitTypeId.MRV_UT_FLOWRATE_L_PER_S;
            }
            if (spec == SpecTypeId.HvacPower) {
                return MrvUnitTypeId.MRV_UT_POWER_W;
            }

            return MrvUnitTypeId.MRV_UT_UNDEFINED;
        }

        /// <summary>
        /// Maps twelve flow, pressure, power, voltage and apparent-power units. Ids such as UNIT_A,
        /// UNIT_M or UNIT_S fall through to null even though DUTToQpdunit produces them.
        /// </summary>
        public static ForgeTypeId qpdunitToDUT(qpdUnit.unitId id) {
            switch (id) {
                case qpdUnit.unitId.UNIT_LS:
                    return UnitTypeId.LitersPerSecond;
                case qpdUnit.unitId.UNIT_M3_S:
                    return UnitTypeId.CubicMetersPerSecond;
                case qpdUnit.unitId.UNIT_M3_H:
                    return UnitTypeId.CubicMetersPerHour;
                case qpdUnit.unitId.UNIT_LM:
                    return UnitTypeId.LitersPerMinute;
                case qpdUnit.unitId.UNIT_PA:
                    return UnitTypeId.Pascals;
                case qpdUnit.unitId.UNIT_KPA:
                    return UnitTypeId.Kilopascals;
                case qpdUnit.unitId.UNIT_BAR:
                    return UnitTypeId.Bars;
                case qpdUnit.unitId.UNIT_W:
                    return UnitTypeId.Watts;
                case qpdUnit.unitId.UNIT_kW:
                    return UnitTypeId.Kilowatts;
                case qpdUnit.unitId.UNIT_V:
                    return UnitTypeId.Volts;
                case qpdUnit.unitId.UNIT_VA:
                    return UnitTypeId.VoltAmperes;
                case qpdUnit.unitId.UNIT_kVA:
                    return UnitTypeId.KilovoltAmperes;
            }

            return null;
        }

        /// <summary>
        /// Recognizes twenty-three units and checks them one by one in sequence. Adding a unit here
        /// without adding its case to qpdunitToDUT gives a one-way mapping.
        /// </summary>
        public static qpdUnit.unitId DUTToQpdunit(ForgeTypeId unit) {
            if (unit == UnitTypeId.Pascals)
                return qpdUnit.unitId.UNIT_PA;
            if (unit == UnitTypeId.Kilopascals)
                return qpdUnit.unitId.UNIT_KPA;
            if (unit == UnitTypeId.Bars)
                return qpdUnit.unitId.UNIT_BAR;
            if (unit == UnitTypeId.LitersPerSecond)
                return qpdUnit.unitId.UNIT_LS;
            if (unit == UnitTypeId.LitersPerMinute)
                return qpdUnit.unitId.UNIT_LM;
            if (unit == UnitTypeId.CubicMetersPerHour)
                return qpdUnit.unitId.UNIT_M3_H;
            if (unit == UnitTypeId.CubicMetersPerSecond)
                return qpdUnit.unitId.UNIT_M3_S;
            if (unit == UnitTypeId.Watts)
                return qpdUnit.unitId.UNIT_W;
            if (unit == UnitTypeId.Kilowatts)
                return qpdUnit.unitId.UNIT_kW;
            if (unit == UnitTypeId.Milliamperes)
                return qpdUnit.unitId.UNIT_mA;
            if (unit == UnitTypeId.Amperes)
                return qpdUnit.unitId.UNIT_A;
            if (unit == UnitTypeId.Kiloamperes)
                return qpdUnit.unitId.UNIT_kA;
            if (unit == UnitTypeId.Meters)
                return qpdUnit.unitId.UNIT_M;
            if (unit == UnitTypeId.Millimeters)
                return qpdUnit.unitId.UNIT_MM;
            if (unit == UnitTypeId.Percentage)
                return qpdUnit.unitId.UNIT_PRC;
            // SquareMeters maps to UNIT_PL2 and SquareMillimeters to UNIT_PL. Neither has a
            // reverse case.
            if (unit == UnitTypeId.SquareMeters)
                return qpdUnit.unitId.UNIT_PL2;
            if (unit == UnitTypeId.SquareMillimeters)
                return qpdUnit.unitId.UNIT_PL;
            if (unit == UnitTypeId.Volts)
                return qpdUnit.unitId.UNIT_V;
            if (unit == UnitTypeId.Kilovolts)
                return qpdUnit.unitId.UNIT_kV;
            if (unit == UnitTypeId.VoltAmperes)
                return qpdUnit.unitId.UNIT_VA;
            if (unit == UnitTypeId.KilovoltAmperes)
                return qpdUnit.unitId.UNIT_kVA;
            if (unit == UnitTypeId.Celsius)
                return qpdUnit.unitId.UNIT_G;
            if (unit == UnitTypeId.Seconds)
                return qpdUnit.unitId.UNIT_S;

            // Unlisted units, such as feet or Fahrenheit, end here as UNIT_NO rather than raising
            // an error.
            return qpdUnit.unitId.UNIT_NO;
        }
    }
}
