/*
 * Shows modal message boxes driven by a view model. Each public entry point builds a fresh window,
 * parents it to the native owner handle from WindowManager, and binds the window's IsOpen
 * dependency property one-way to the view model's IsOpen. When the view model turns IsOpen from
 * true to false, the change callback closes the window, which ends ShowDialog. Afterwards the view
 * model's OK flag and DoNotShowAnymore value are read to form the return value and the checkbox
 * output.
 */
using System.Windows;
using System.Windows.Interop;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Window wrapping the WPF message box
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        /// <summary>
        /// DependencyProperty for IsOpen property.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(MessageBoxWindow), new PropertyMetadata(true, OnIsOpenChanged));

        internal MessageBoxWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a boolean indicating whether this WPF window is open.
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        #region STATIC_METHODS

        /// <summary>
        /// Shows a message box.
        /// </summary>
        public static void Show(string message, string caption, MessageBoxImage image)
        {
            // No checkbox is shown here, so the checkbox state that comes back is discarded.
            bool dummy;
            Show(message, caption, image, false, false, out dummy);
        }

        /// <summary>
        /// Whether OK or another close was used is not reported; without a cancel button,
        /// checkedValue is the checkbox state in both cases.
        /// </summary>
        public static void ShowWithCheckBox(string message, string caption, MessageBoxImage image, out bool checkedValue)
        {
            Show(message, caption, image, true, false, out checkedValue);
        }

        /// <summary>
        /// Returns true only for OK; when the dialog ends any other way, checkedValue is forced to
        /// false.
        /// </summary>
        public static bool ShowWithCheckBoxAndCancel(string message, string caption, MessageBoxImage image, out bool checkedValue)
        {
            return Show(message, caption, image, true, true, out checkedValue);
        }

        private static bool Show(string message, string caption, MessageBoxImage image, bool showCheckbox, bool showCancelButton, out bool checkedValue)
        {
            MessageBoxWindow messageBoxWindow = new MessageBoxWindow();

            // The helper exists only to assign the Win32 owner, so the dialog is owned by the
            // window behind WindowManager's handle.
            WindowInteropHelper helper = new WindowInteropHelper(messageBoxWindow)
            {
                Owner = WindowManager.Instance.OwnerHandle
            };

            CRevMessageBoxVM messageBoxVM = new CRevMessageBoxVM()
            {
                Message = message,
                Tittle = caption,
                CheckBoxVisible = showCheckbox,
                IsOpen = true,
                Image = image,
                CancelButtonVisible = showCancelButton,
            };

            // CRevMessageBoxVM.IsOpen -> MessageBoxWindow.IsOpen
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding()
            {
                Path = new System.Windows.PropertyPath("IsOpen"),
                Mode = System.Windows.Data.BindingMode.OneWay,
            };
            // The binding has no Source, so it resolves against the DataContext assigned next; the
            // default value true matches the view model's initial IsOpen, so the first evaluation
            // closes nothing.
            messageBoxWindow.SetBinding(MessageBoxWindow.IsOpenProperty, binding);

            messageBoxWindow.DataContext = messageBoxVM;
            using (new WindowCloseGuard(messageBoxWindow))
            {
                // ShowDialog blocks until the window closes; the guard is disposed only after
                // that.
                messageBoxWindow.ShowDialog();
            }

            // OK returns the checkbox state
            if (messageBoxVM.IsDialogResultOK)
            {
                // Example: checkbox ticked and OK pressed gives true and true; the same tick
                // followed by cancel gives false and false, while a dialog without a cancel button
                // keeps true for the checkbox.
                checkedValue = messageBoxVM.DoNotShowAnymore;
                return true;
            }else
            {
                // Cancelling a dialog with a cancel button returns unchecked
                if(showCancelButton)
                    checkedValue = false;
                else
                    checkedValue = messageBoxVM.DoNotShowAnymore;
            }


            return false;
        }

        /// <summary>
        /// Handles the changes in IsOpen property value.
        /// </summary>
        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a true-to-false transition closes the window; false-to-true changes are
            // ignored.
            if ((bool)e.OldValue && !((bool)e.NewValue))
            {
                // The property is registered with MessageBoxWindow as its owner, a Window
                // subclass, which this cast relies on.
                var window = d as Window;
                window.Close();
            }
        }

        #endregion
    }

}
