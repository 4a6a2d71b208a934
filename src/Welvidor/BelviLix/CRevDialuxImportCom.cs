using System;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Communicator for importing a Dialux stf file. It owns the native stf handler and frees it on
    /// disconnect.
    /// </summary>
    public class CRevDialuxImportCom: IRevCommunicator, IDisposable
    {
        string      m_stfFile;      // Name of Dialux stf file containing data to be imported
        unsafe CMrvStfHandler* m_stfHandler;  // Stf file handler

        unsafe public CRevDialuxImportCom(string sftFileName)
        {
            m_stfFile = sftFileName;
            m_stfHandler = null;
        }

        virtual protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanUp();
                // dispose managed resources
            }
        }

        public void Dispose()
        {
            Dispose(true);

            // take this object off the finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        private void CleanUp()
        {
            disconnect();
        }

        /// <summary>
        /// Opens the stf file once; a handler that is already open is reused.
        /// </summary>
        virtual public unsafe bool connect()
        {
            if (m_stfHandler == null)
            {
                m_stfHandler = (CMrvStfHandler*)Module1.@new((ulong)sizeof(CMrvStfHandler));
                if (!Module1.openStf(m_stfHandler, m_stfFile))
                {
                    disconnect();
                    return false;
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// The pointer is set to null after the handler is freed, so calling this again, or
        /// disposing after a disconnect, never frees it twice.
        /// </summary>
        virtual public unsafe bool disconnect()
        {
            bool bretValue;
            if(m_stfHandler != null)
            {
                Module1.bbbn(m_stfHandler, 1U);
                m_stfHandler = null;
            }
            GC.KeepAlive(this);
            bretValue = true; return bretValue;
        }

        /// <summary>
        /// Single resources cannot be accessed or released by name; only the stf file as a whole is
        /// used.
        /// </summary>
        virtual public bool accessToResource(string resource)
        {
            bool bretValue = false;
            return bretValue;
        }

        virtual public string currentResource()
        {
            string retString = m_stfFile;
            return retString;
        }

        virtual public bool releaseResources()
        {
            bool bretValue = true; // Nothing to release
            return bretValue;
        }

        virtual public bool releaseCurrentResource()
        {
            bool bretValue = true; // Nothing to release
            return bretValue;
        }

        virtual public bool releaseResource(string resource)
        {
            bool bretValue = false;
            return bretValue;
        }

        /// <summary>
        /// Null until a handler is created; callers must not keep the pointer past disconnect.
        /// </summary>
        unsafe public CMrvStfHandler* stfHandler() { return m_stfHandler; }
    }
}
