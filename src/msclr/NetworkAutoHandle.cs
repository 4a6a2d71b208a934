/*
 * Holds a CRevCablePacketRoute.CNetwork for a scope. get and op_MemberSelection both return the
 * held network, and Dispose forwards to the network's own Dispose when one is held.
 */
using System;
using Welvidor.BelviLix.CablePacketRoute;

namespace msclr
{
    internal class NetworkAutoHandle : IDisposable
    {
        /// <summary>
        /// Readonly and never cleared, so each Dispose call on this handle reaches the network's
        /// Dispose again.
        /// </summary>
        private readonly CRevCablePacketRoute.CNetwork m_handle;

        public NetworkAutoHandle(CRevCablePacketRoute.CNetwork _ptr)
        {
            m_handle = _ptr;
        }

        public CRevCablePacketRoute.CNetwork get()
        {
            var returnr = m_handle;

            return returnr;
        }

        public CRevCablePacketRoute.CNetwork op_MemberSelection()
        {
            var returnr = m_handle;

            return returnr;
        }

        private void destroy()
        {
            if (valid())
            {
                var variable = m_handle;
                if (variable != null)
                {
                    ((IDisposable)variable).Dispose();
                    variable = null;
                }
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// A handle built with null is never valid, so disposing it does nothing.
        /// </summary>
        private bool valid()
        {
            var returnr = m_handle != null ? 1 : 0;

            return returnr != 0;
        }

        protected virtual void Dispose(bool A_0)
        {
            if (A_0)
            {
                destroy();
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
