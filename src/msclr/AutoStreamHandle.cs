/*
 * Owns a Stream and disposes it when the handle itself is disposed; when the stream is null,
 * disposal does nothing.
 */
using System;
using System.IO;

namespace msclr
{
    internal class AutoStreamHandle : IDisposable
    {
        Stream m_handle;

        bool valid() { return (m_handle != null); }
        public AutoStreamHandle(Stream _ptr)
        {
            m_handle = _ptr;
        }
        /// <summary>
        /// Reached only through Dispose(true), which the public Dispose calls.
        /// </summary>
        private void destruct()
        {
            if (valid())
                m_handle.Dispose();

            GC.KeepAlive(this);
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool disposing)
        {
            if (disposing)
            {
                this.destruct();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }   
}
