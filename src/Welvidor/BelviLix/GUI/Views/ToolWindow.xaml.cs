/*
 * Modeless tool window that binds its content to its data context and can be dragged with the left
 * mouse button. When built with a parent window handle, it takes the foreground as the mouse
 * enters and hands it back to the parent as the mouse leaves. Without a handle, both switches are
 * skipped.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
public partial class ToolWindow : ModelessWindowBase
{
    public ToolWindow()
    {
        InitializeComponent();
        // An empty binding path binds Content to the DataContext object itself.
        SetBinding(ContentControl.ContentProperty, string.Empty);
    }

    public ToolWindow(IntPtr parentWndHandle)
    {
        InitializeComponent();
        SetBinding(ContentControl.ContentProperty, string.Empty);
        parentWindowHandle = parentWndHandle;
    }

    [DllImport("USER32.DLL")]
    public static extern bool SetForegroundWindow(IntPtr windowHandle);

    private void OnMouseLeave(object sender, MouseEventArgs e)
    {
        if (parentWindowHandle != IntPtr.Zero)
            SetForegroundWindow(parentWindowHandle);
    }

    private void OnMouseEnter(object sender, MouseEventArgs e)
    {
        if (parentWindowHandle != IntPtr.Zero)
            SetForegroundWindow(new WindowInteropHelper(this).Handle);
    }

    private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        DragMove();
    }

    private IntPtr parentWindowHandle = IntPtr.Zero;
}
}
