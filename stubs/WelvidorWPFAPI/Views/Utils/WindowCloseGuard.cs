// Replaces Welvidor.WPFAPI's WindowCloseGuard (maker's WPF library): for the span of a using block, makes sure the window is closed at its end.
using System;
using System.Windows;

namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class WindowCloseGuard : IDisposable
    {
        private Window m_window;
        private bool m_closed;

        public WindowCloseGuard(Window window)
        {
            m_window = window;
            m_window.Closed += OnClosed;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            m_closed = true;
        }

        public void Dispose()
        {
            if (m_window == null)
                return;
            m_window.Closed -= OnClosed;
            if (!m_closed)
                m_window.Close();
            m_window = null;
        }
    }
}
