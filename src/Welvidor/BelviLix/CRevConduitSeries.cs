/*
 * Wraps a CRevDocument reference in a disposable object whose dispose path does nothing yet.
 * Dispose() calls Dispose(true), which calls the empty bgpq, and there is no finalizer, so
 * disposal only suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Parameter;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Element = Autodesk.Revit.DB.Element;

namespace Welvidor.BelviLix
{
    public class CRevConduitSeries : IDisposable
    {
        /// <summary>
        /// Only stored; disposal does not release or touch it.
        /// </summary>
        private CRevDocument m_document;

        public CRevConduitSeries(CRevDocument document)
        {
            m_document = document;
        }

        private void bgpq()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                bgpq();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
