/*
 * Validation rule whose error message states the allowed range in the units the user sees. The
 * constructor passes min and max to the base rule and also to a CRevUnitValueConverter built for
 * the spec, which treats them as values in that spec's default unit. ErrorMessage then reads the
 * limits back from the converter in UI units.
 */
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix
{
    public class CRevUnitValueValidationRule : MinMaxValidationRule
    {
        private CRevUnitValueConverter m_unitConverter;

        public CRevUnitValueValidationRule(
            double min, double max, Autodesk.Revit.DB.Units units, Autodesk.Revit.DB.ForgeTypeId spec)
            : base(min, max)
        {
            this.setUnitConverter(units, spec);
        }

        /// <summary>
        /// Equal limits give a single value, a defined maximum gives "min ... max", and otherwise
        /// only "min ..." is shown.
        /// </summary>
        protected override string ErrorMessage()
        {
            string rval;
            if (this.MinMaxEquals)
            {
                System.String v0 = System.String.Format("{0}", m_unitConverter.minUIValue);
                System.GC.KeepAlive(this);
                rval = v0;
            }
            else
            {
                if (this.MaxDefined)
                {
                    System.String v1 = System.String.Format("{0} ... {1}", m_unitConverter.minUIValue, m_unitConverter.maxUIValue);
                    System.GC.KeepAlive(this);
                    rval = v1;
                }
                else
                {
                    System.String v2 = System.String.Format("{0} ...", m_unitConverter.minUIValue);
                    System.GC.KeepAlive(this);
                    rval = v2;
                }
            }
            return rval;
        }

        private void setUnitConverter(Autodesk.Revit.DB.Units units, Autodesk.Revit.DB.ForgeTypeId spec)
        {
            // The value 0.0 is never read by this rule; only the limits, taken in the spec's
            // default unit, feed the message.
            m_unitConverter = new CRevUnitValueConverter(spec, 0.0, units, Min, Max);
        }
    }
}
