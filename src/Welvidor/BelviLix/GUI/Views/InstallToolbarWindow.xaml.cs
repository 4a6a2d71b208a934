using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for InstallToolbarWindow.xaml
    /// </summary>
    public partial class InstallToolbarWindow : ModelessWindowBase
    {
        private const int GCL_HBRBACKGROUND = -10;
        private const int COLOR_WINDOW = 5;

        /// <summary>
        /// Attached bool set to true by WndProc when the caption close button is pressed, so a
        /// Closing handler can tell it from a programmatic close.
        /// </summary>
        public static readonly DependencyProperty XButtonClickedProperty = DependencyProperty.RegisterAttached(
            "XButtonClicked", typeof(Boolean), typeof(InstallToolbarWindow));

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="SetClassLong")]
        public static extern uint SetClassLongPtr32(IntPtr hWnd, int nIndex, uint dwNewLong);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="SetClassLongPtr")]
        public static extern IntPtr SetClassLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="GetSysColorBrush")]
        public static extern IntPtr GetSysColorBrush(int nIndex);

        /// <summary>
        /// Constructor
        /// </summary>
        public InstallToolbarWindow(
            IEnterLeaveHandler enterLeaveHandler)
        {
            this.EnterLeaveHandler = enterLeaveHandler;
            InitializeComponent();

            // enable x-button click event
            IntPtr hWnd = new WindowInteropHelper(this).EnsureHandle();
            // Replaces the window class background brush with the system window-colour brush; the
            // previous brush is returned but never restored.
            IntPtr oldBrush = InstallToolbarWindow.SetClassLong(hWnd, GCL_HBRBACKGROUND, GetSysColorBrush(COLOR_WINDOW));
            // Starts as false so GetXButtonClicked can cast the value to bool without a null
            // check.
            this.SetValue(XButtonClickedProperty, false);
            HwndSource source = HwndSource.FromHwnd(hWnd);
            if (source != null)
            {
                // The hook sees raw messages before WPF handles them, which is the only way to
                // tell a title-bar close click from other closes.
                source.AddHook(new HwndSourceHook(WndProc));
            }
        }

        /// <summary>
        /// The reference for enter-leave event.
        /// </summary>
        public IEnterLeaveHandler EnterLeaveHandler { get; private set; }

        /// <summary>
        /// Gets or sets the key down event action.
        /// </summary>
        public Action<System.Windows.Input.Key> KeyDownAction { get; set; }

        /// <summary>
        /// Gets or sets function for allowing close
        /// </summary>
        public Func<object, bool> AllowCloseWindow { get; set; }

        /// <summary>
        /// Sets class long value (for setting background color)
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="index"></param>
        /// <param name="newLong"></param>
        /// <returns></returns>
        public static IntPtr SetClassLong(IntPtr hwnd, int index, IntPtr newLong)
        {
            // Pointer size picks the export: SetClassLongPtr is used for 64-bit, SetClassLong for
            // 32-bit.
            if (IntPtr.Size > 4)
            {
                return SetClassLongPtr64(hwnd, index, newLong);
            }

            // On 32-bit the handle fits in 32 bits, so the truncating ToInt32 and uint cast lose
            // nothing.
            return new IntPtr(SetClassLongPtr32(hwnd, index, (uint)newLong.ToInt32()));
        }

        /// <summary>
        /// Key down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (this.KeyDownAction != null)
            {
                KeyDownAction(e.Key);
            }
        }

        /// <summary>
        /// Closing event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without a callback the close always proceeds; with one, a false result for the
            // DataContext cancels it.
            if (this.AllowCloseWindow != null && !this.AllowCloseWindow(this.DataContext))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Sets x-button clicked values.
        /// </summary>
        public static void SetXButtonClicked(DependencyObject element, bool value)
        {
            element.SetValue(XButtonClickedProperty, value);
        }

        /// <summary>
        /// Gets x-button clicked values.
        /// </summary>
        public static bool GetXButtonClicked(DependencyObject element)
        {
            return (bool)element.GetValue(XButtonClickedProperty);
        }

        /// <summary>
        /// Sets defined value to attached property
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        private static IntPtr WndProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            const int WM_NCLBUTTONDOWN = 0x00A1;
            const int HTCLOSE = 20;
            // Non-client left button down with hit-test HTCLOSE means the press landed on the
            // caption close button.
            if (msg == WM_NCLBUTTONDOWN && wParam.ToInt32() == HTCLOSE)
            {
                HwndSource source = HwndSource.FromHwnd(hwnd);
                if (source != null)
                {
                    Window element = source.RootVisual as Window;
                    if (element != null)
                    {
                        // Set on mouse press, not release, so it stays true even if the user drags
                        // off the button and no close follows.
                        SetXButtonClicked(element, true);
                    }
                }
            }

            // Left unhandled so default processing still runs and the close button keeps working.
            handled = false;
            return IntPtr.Zero;
        }
    }
}
