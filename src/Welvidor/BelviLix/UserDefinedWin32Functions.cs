using System;
using System.Runtime.InteropServices;

//UserDefinedWin32Functions
namespace Welvidor.BelviLix
{
    public class UserDefinedWin32Functions
    {
        /// <summary>
        /// Calls func for each child window of hwnd. Last-error is not captured, so
        /// GetLastWin32Error means nothing after this call.
        /// </summary>
        [DllImport("user32.dll", SetLastError = false)]
        public static extern bool EnumChildWindows(IntPtr hwnd, WindowEnumProc func, IntPtr lParam);

        /// <summary>
        /// Deletes a GDI object, such as the bitmap handle that Bitmap.GetHbitmap creates.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
