namespace Welvidor.BelviLix
{
    public partial class CRevUnitValueConverter
    {
        /// <summary>
        /// The stored value in the unit shown to the user; setting it stores it back in the internal unit.
        /// </summary>
        public double uiValue
        {
            get { return toUi(m_internalValue); }
            set { m_internalValue = Autodesk.Revit.DB.UnitUtils.Convert(value, uiUnit, m_internalUnit); }
        }

        public double minUIValue
        {
            get { return toUi(m_min); }
        }

        public double maxUIValue
        {
            get { return toUi(m_max); }
        }

        private double toUi(double internalValue)
        {
            if (m_internalUnit == null || uiUnit == null)
                return internalValue;
            return Autodesk.Revit.DB.UnitUtils.Convert(internalValue, m_internalUnit, uiUnit);
        }
    }
}
