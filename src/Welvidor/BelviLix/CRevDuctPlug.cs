/*
 * Declares the duct plug fitting, which passes its family, product, file, manufacturer and shape
 * arguments to CRevFitting with the DuctPlug part class and adds nothing beyond the dispose chain.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using CQpd;
using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevDuctPlug : CRevFitting
    {
        public CRevDuctPlug(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr)
            : base(familyId, productCode, rfaName, manufacturer, shapeNbr, partClassId.DuctPlug)
        {
        }

        private void disposeManaged()
        {
        }

        /// <summary>
        /// On explicit dispose, the empty managed cleanup runs first and base.Dispose(true) follows
        /// in finally, so the base is still released if that step throws.
        /// </summary>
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
