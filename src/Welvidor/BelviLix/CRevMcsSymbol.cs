/*
 * Abstract base that holds a pointer to a native symbol model and releases it on disposal.
 * Subclasses read the pointer through getSymbol. The private dispose releases the model through
 * the McObject_EXPORT one element past the pointer, then nulls the field, so a repeated Dispose
 * skips the release.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevMcsSymbol : IRevMcsSymbol, IDisposable
    {
        private unsafe CMcSymbolModel* m_symbolModel;

        private int m_symbolGroup;

        private Document m_document;

        private UIDocument m_uiDocument;

        private string m_contentFolder;

        private string m_userSymbolFolder;

        private double m_scaleFactor;

        /// <summary>
        /// Releases the native symbol model if one is held and clears the pointer field.
        /// </summary>
        private unsafe void dispose()
        {          
            if (m_symbolModel != null)
            {
                CMcSymbolModel* tmp = m_symbolModel;
                if (tmp != null)
                {
                    ((McObject_EXPORT*)tmp + 1)->release();
                }
                m_symbolModel = null;
            }
            // Keeps this instance reachable until the release above has finished.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the stored pointer as is, without taking a reference, and returns null once
        /// disposal has run.
        /// </summary>
        protected virtual unsafe CMcSymbolModel* getSymbol()
        {
            return m_symbolModel;
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) { dispose(); }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // Keeps the instance alive until SuppressFinalize and the disposal chain have
            // completed.
            GC.KeepAlive(this);
        }

        #endregion
    }
}
