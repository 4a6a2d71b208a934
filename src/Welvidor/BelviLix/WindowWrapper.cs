/*
 * Exposes a raw native window handle through IWin32Window, the type Windows Forms accepts as a
 * dialog owner.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.UI;


namespace Welvidor.BelviLix
{
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        IntPtr m_hwnd;
        public WindowWrapper(System.IntPtr handle)
        {
            m_hwnd = handle;
        }
        public virtual IntPtr Handle { get { return m_hwnd; } }
    }
}
