using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUnitValueConverter
    {
        /// <summary>The value in the UI unit; setting it stores it back in the internal unit.</summary>
        public double uiValue
        {
            get { return toUiUnit(m_internalValue); }
            set { m_internalValue = UnitUtils.Convert(value, uiUnit, m_internalUnit); }
        }

        /// <summary>The lower limit in the UI unit.</summary>
        public double minUIValue
        {
            get { return toUiUnit(m_min); }
        }

        /// <summary>The upper limit in the UI unit.</summary>
        public double maxUIValue
        {
            get { return toUiUnit(m_max); }
        }

        private double toUiUnit(double internalValue)
        {
            return UnitUtils.Convert(internalValue, m_internalUnit, uiUnit);
        }
    }
}
