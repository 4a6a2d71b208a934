/*
 * Declares the X-branch duct fitting, built on CRevFitting with the DuctXbranch part class and no
 * behavior of its own beyond disposing.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using CQpd;
using Welvidor;

namespace Welvidor.BelviLix
{
    public class CRevDuctXbranch : CRevFitting
    {
        public CRevDuctXbranch(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr)
            : base(familyId, productCode, rfaName, manufacturer, shapeNbr, partClassId.DuctXbranch)
        {
        }

        private void disposeManaged()
        {
        }

        /// <summary>
        /// Base cleanup sits in finally, so it still runs if the managed step throws; with
        /// disposing false, only the base is called.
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
