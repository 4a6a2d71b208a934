/*
 * Stores the file name it is given and implements the standard dispose pattern, suppressing
 * finalization after an explicit Dispose.
 */
using System;

namespace Welvidor.BelviLix
{
    public class CRevIfcImporter : IDisposable
    {
        private string m_fileName;

        public CRevIfcImporter(string fileName)
        {
            m_fileName = fileName;
        }

        private void releaseResources()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                releaseResources();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
