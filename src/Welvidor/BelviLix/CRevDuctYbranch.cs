/*
 * Declares the Y-branch duct fitting, which tags itself with the DuctYbranch part class and, when
 * symbol parameters are written, adds an angle on top of what CRevFitting sets.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using CQpd;
using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevDuctYbranch : CRevFitting
    {
        /// <summary>
        /// Angle in degrees that is written to parameter A; it starts at 0 and is protected, so
        /// subclasses can change it before parameters are written.
        /// </summary>
        protected short m_defaultAngle;

        public CRevDuctYbranch(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr)
            : base(familyId, productCode, rfaName, manufacturer, shapeNbr, partClassId.DuctYbranch)
        {
            m_defaultAngle = 0;
        }

        private void disposeManaged()
        {
        }

        /// <summary>
        /// Writes the base parameters first and then sets A to the angle, so A ends up holding this
        /// value; true is returned whatever the base call reported.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool setSymbolParameters(CRevElement productSymbol)
        {
            base.setSymbolParameters(productSymbol);
            productSymbol.Parameters.setValue("A", (double)m_defaultAngle, UnitTypeId.Degrees);
            return true;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    disposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
