/*
 * Declares the duct tap fitting, which forwards its constructor arguments to CRevFitting with the
 * DuctTap part class and otherwise only joins the dispose chain.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using CQpd;
using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevDuctTap : CRevFitting
    {
        public CRevDuctTap(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr)
            : base(familyId, productCode, rfaName, manufacturer, shapeNbr, partClassId.DuctTap)
        {
        }

        private void disposeManaged()
        {
        }

        /// <summary>
        /// The finally block keeps base.Dispose(true) running even if managed cleanup throws, while
        /// the finalizer path only passes false to the base.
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
