/*
 * Disposes the zip file held by the reader's handle, clears that reference and sets the disposed
 * flag, so later calls return early.
 */
namespace Welvidor.BelviLix
{
    public partial class CRevZipReader
    {
        /// <summary>
        /// Closes the archive once.
        /// </summary>
        private void destruct()
        {
            if (m_disposed)
                return;
            if (m_handle != null && m_handle.file != null)
            {
                m_handle.file.Dispose();
                m_handle.file = null;
            }
            m_disposed = true;
        }
    }
}
