using System;
using System.Runtime.InteropServices;

namespace NorroVan.Utils
{
    /// <summary>
    /// The Win32 window calls the wizard needs.
    /// </summary>
    public static class WindowAPI
    {
        [DllImport("user32.dll")]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);
    }
}
