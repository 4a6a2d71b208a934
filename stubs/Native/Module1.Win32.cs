// Stand-in for the global Module1's native functions that no file declares (win32); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    [DllImport("user32.dll")]
    internal static extern int GetClassNameW(HWND__* hWnd, char* className, int maxCount);

    [DllImport("user32.dll")]
    internal static extern long SendMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam);

    [DllImport("kernel32.dll")]
    internal static extern int MultiByteToWideChar(uint codePage, uint flags, sbyte* str, int count, long wide, int wideCount);

    [DllImport("user32.dll")]
    internal static extern int SetCursorPos(int x, int y);

    [DllImport("user32.dll")]
    internal static extern int PostMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam);

    [DllImport("user32.dll")]
    internal static extern HWND__* SetFocus(HWND__* hWnd);

    [DllImport("user32.dll")]
    internal static extern HWND__* GetFocus();

    [DllImport("user32.dll")]
    internal static extern IntPtr GetDesktopWindow();

    [DllImport("user32.dll")]
    internal static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("gdi32.dll")]
    internal static extern int GetDeviceCaps(IntPtr hdc, int index);

    [DllImport("user32.dll")]
    internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [DllImport("user32.dll")]
    internal static extern int SetWindowsHookEx(int idHook, [MarshalAs(UnmanagedType.FunctionPtr)] Delegate lpfn, IntPtr hMod, int dwThreadId);

    [DllImport("kernel32.dll")]
    internal static extern int GetCurrentThreadId();

    [DllImport("user32.dll")]
    internal static extern bool UnhookWindowsHookEx(int hook);

    [DllImport("user32.dll")]
    internal static extern int CallNextHookEx(int hook, int code, int wParam, IntPtr lParam);
}
