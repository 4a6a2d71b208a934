using System;
using System.Windows.Forms;

namespace SelvaLin
{
    public partial class SHThreadHook
    {
        /// <summary>
        /// Runs for each keyboard message on this thread; a key going down is offered to the
        /// KeyPress handlers, and one they refuse is swallowed instead of passed on.
        /// </summary>
        private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
        {
            // Bit 31 of lParam is the transition state: 0 while the key goes down.
            if (nCode >= 0 && ((lParam.ToInt64() >> 31) & 1) == 0)
            {
                if (!raise_KeyPress(this, new KeyEventArgs((Keys)wParam)))
                    return 1;
            }
            int returnValue = Module1.CallNextHookEx(hKeyboardHook, nCode, wParam, lParam);
            GC.KeepAlive(this);
            return returnValue;
        }
    }
}
