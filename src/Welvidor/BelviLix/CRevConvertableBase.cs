/*
 * Abstract base for items that can be moved from one version to another. It holds the Revit
 * document, the conversion status, the result, a warning list and a native version record.
 * Subclasses report which version a given version converts to and carry out the conversion.
 * Dispose frees the native version record once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevConvertableBase : IRevConvertable, IDisposable
    {
        protected Document m_rDocument;
        protected CRevConversionError m_status;
        /// <summary>
        /// Native pointer owned by this instance; Dispose releases it and sets it to null, so it
        /// must not be used after disposal.
        /// </summary>
        protected unsafe CMrvVersionInfo* m_version;
        protected bool m_isMagiDocument;
        protected List<string> m_warnings;
        protected CRevOperationResult m_conversionResult;

        #region Realization

        public virtual CRevConversionError status => m_status;

        public virtual CRevOperationResult conversionResult => m_conversionResult;

        public virtual List<string> warnings => m_warnings;

        /// <summary>
        /// Subclasses return the target version reachable from the given version as a native
        /// pointer.
        /// </summary>
        public abstract unsafe CMrvVersionInfo* get_convertableTo(CMrvVersionInfo* from);

        /// <summary>
        /// Subclasses perform the conversion and report success as a boolean; the pointer arguments
        /// must stay valid for the whole call.
        /// </summary>
        public abstract unsafe bool convertTo(CMrvVersionInfo* toVersion);

        #endregion

        #region IDisposable
        /// <summary>
        /// Frees the native version info, with a count of 1. The pointer is cleared afterwards,
        /// so a second Dispose does nothing.
        /// </summary>
        private unsafe void remDisposes()
        {
            if (m_version != null)
            {
                NativeModule.deleteVersionInfo(m_version, 1u);
                m_version = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                remDisposes();
            }
        }

        /// <summary>
        /// GC.KeepAlive keeps the instance reachable until the native record has been released.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
