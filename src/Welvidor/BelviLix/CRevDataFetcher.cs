/*
 * Base class for fetchers that pull data through an IRevCommunicator. init connects and marks the
 * fetcher initialized, the subclass's fetchData does the reading, and complete releases the
 * communicator's resources and then disconnects. Dispose calls complete only while the fetcher is
 * initialized, so a fetcher that never connected, or has already completed, does not touch the
 * communicator again.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    public abstract class CRevDataFetcher: IDisposable
    {
        bool m_bInitialized;
        IRevCommunicator m_communicator;

        /// <summary>
        /// Nothing in this base calls it; each subclass supplies the actual read.
        /// </summary>
        public abstract bool fetchData();

        public CRevDataFetcher(IRevCommunicator com)
        {
            // The constructor only stores the communicator; no connection is made until init runs.
            communicator = com;
            initialized = false;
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
            if (initialized)
            {
                complete();
            }
        }

        virtual public bool init()
        {
            bool bretValue;
            if (!communicator.connect())
            {
                GC.KeepAlive(this);
                bretValue = false; return bretValue;
            }   
            // Set only after connect succeeds, so a failed connect leaves CleanUp with nothing to
            // complete.
            initialized = true;
            bretValue = true;
            return bretValue;
        }

        virtual public bool complete()
        {
            bool bretValue;
            // Resources are released before disconnecting; if either step fails, initialized stays
            // true and a later Dispose tries complete again.
            if (!communicator.releaseResources())
            {
                GC.KeepAlive(this);
                bretValue = false; return bretValue;
            }
            else if (!communicator.disconnect())
            {
                GC.KeepAlive(this);
                bretValue = false; return bretValue;
            }
            initialized = false;
            bretValue = true;
            return bretValue;
        }

        protected IRevCommunicator communicator { get { return m_communicator; } set { m_communicator = value; } }
        protected bool initialized { get { return m_bInitialized; } set { m_bInitialized = value; } }

    }
}
