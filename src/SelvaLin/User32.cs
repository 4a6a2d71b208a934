using System;
using System.Runtime.InteropServices;

namespace SelvaLin
{
    /// <summary>
    /// The user32 functions the picks use to find Revit's window, send it keys and move the cursor.
    /// </summary>
    internal static class User32
    {
        public const int WM_KEYDOWN = 0x0100;

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);
    }
}
