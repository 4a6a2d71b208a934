/*
 * Wraps a raw window handle as an IWin32Window so a WinForms form can use it as owner, as
 * ClearanceProgressForm does.
 */
using System;
using System.Windows.Forms;

namespace BelviLix.Plugins.Clash.UI.Views
{
    public class THvacWindowHandle : IWin32Window
    {
        private IntPtr _hwnd;

        public THvacWindowHandle(IntPtr h)
        {
            _hwnd = h;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
