using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix {
    public partial class CRevUnitUtils {
        /// <summary>
        /// The symbol of a unit (for example "mm"), or its name when it has no symbol; false for
        /// no unit.
        /// </summary>
        public static bool getUnitLabel(ForgeTypeId unit, ref string label) {
            if (unit == null) {
                return false;
            }
            ForgeTypeId symbol = FormatOptions.GetValidSymbols(unit).FirstOrDefault(s => s != null && !s.Empty());
            label = symbol != null ? LabelUtils.GetLabelForSymbol(symbol) : LabelUtils.GetLabelForUnit(unit);
            return true;
        }

        /// <summary>
        /// A value given in one unit written in another with the decimals, and with the unit's
        /// label when asked.
        /// </summary>
        public static bool valueToString(ForgeTypeId fromUnit, double value, ForgeTypeId toUnit, int decimals, bool addUnitLabel, ref string text) {
            double converted = UnitUtils.Convert(value, fromUnit, toUnit);
            text = converted.ToString("F" + decimals, CultureInfo.CurrentCulture);
            string label = string.Empty;
            if (addUnitLabel && getUnitLabel(toUnit, ref label) && label.Length > 0) {
                text = text + " " + label;
            }
            return true;
        }
    }
}
