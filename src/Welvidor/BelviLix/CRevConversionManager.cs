using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    //! Class used as wrapper to store convertions.
    /*!
    * CRevConversion manager is used to manage convertable instances.
    * So instead of converting each convertable system directly,
    * conversions can be stored to CRevConversionManager and then
    * converted with just one call, rather than having to iterate
    * through each convertable.
    */
    public partial class CRevConversionManager : IDisposable
    {
        private Document m_document;
        readonly List<IRevConvertable> m_convertables;
        readonly List<CRevConversionError> m_errors;
        readonly List<string> m_warnings;


        //! Constructor
        /*!
        \param doc Active revit document that convertables are in. */
        public CRevConversionManager(Document doc)
        {
            m_document = doc;
            m_convertables = new List<IRevConvertable>();
            m_errors = new List<CRevConversionError>();
            m_warnings = new List<string>();
        }

        #region IDisposable

        private void remDisposes()
        {
            foreach (IRevConvertable convertable in m_convertables)
            {
                if (convertable as IDisposable != null)
                {
                    ((IDisposable)convertable).Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                remDisposes();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion

        //! Adds a convertable to be converted when convert is called.
        /*!
        * Convrtable can also be passed as null.
        *
        \param convertable Convertable system to be converted.
         */
        public void addConvertable(IRevConvertable convertable)
        {
            // Null is ignored, so callers can pass a lookup result without checking it. Duplicates
            // are not filtered out.
            if (convertable == null)
            {
                return;
            }
            m_convertables.Add(convertable);
        }

        //! Resets convert manager.
        public void reset()
        {
            m_convertables.Clear();
            m_errors.Clear();
        }
    }
}
