/*
 * Holds native ductwork options, a buffer, a project pointer, an MEP curve type and a document,
 * and exposes the curve type through ductType. Disposal runs only through Dispose(), which calls
 * bgpt to hand the non-null options and buffer to Module1 routines.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI;

namespace Welvidor.BelviLix
{
    public class CRevDuctSeries : IDisposable
    {
        unsafe   private CMrvDuctworkOptions*        m_dwOptions;
        unsafe   private CChBuffer*                  m_hexData;
        /// <summary>
        /// bgpt does not touch the project pointer or the managed fields.
        /// </summary>
        unsafe   private CMrvProject*                m_prj;
        private MEPCurveType         m_seriesType;
        private Document             m_document;

        unsafe   private void bgpt()
        {
            CMrvDuctworkOptions* dwOptions = m_dwOptions;
            void* ptr;
            if (dwOptions != null)
            {
                ptr = Module1.bbbl(dwOptions, 1);
            }
            CChBuffer* hexData = m_hexData;
            void* ptr2;
            if (hexData != null)
            {
                ptr2 = Module1.bbbm(hexData, 1);
            }
            GC.KeepAlive(this);
        }

        public MEPCurveType ductType()
        {
            MEPCurveType seriesType = m_seriesType;
            return seriesType;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // There is no finalizer, so bgpt runs only when Dispose() is called explicitly.
            if (A_0)
            {
                bgpt();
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
