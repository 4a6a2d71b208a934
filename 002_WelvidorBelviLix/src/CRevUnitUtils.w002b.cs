using System.Globalization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUnitUtils
    {
        /// <summary>
        /// The name Revit gives the unit; empty when there is no unit.
        /// </summary>
        public static void getUnitLabel(ForgeTypeId unit, ref string label)
        {
            label = unit == null ? string.Empty : LabelUtils.GetLabelForUnit(unit);
        }

        /// <summary>
        /// Writes value (in fromUnit) converted to toUnit with the given decimals, followed by the
        /// unit's label when withUnit is set.
        /// </summary>
        public static void valueToString(ForgeTypeId fromUnit, double value, ForgeTypeId toUnit, int decimals, bool withUnit, ref string text)
        {
            double shown = (fromUnit != null && toUnit != null) ? UnitUtils.Convert(value, fromUnit, toUnit) : value;
            text = System.Math.Round(shown, decimals).ToString("F" + decimals, CultureInfo.CurrentCulture);
            if (withUnit && toUnit != null)
            {
                string label = string.Empty;
                getUnitLabel(toUnit, ref label);
                text = text + " " + label;
            }
        }
    }
}
