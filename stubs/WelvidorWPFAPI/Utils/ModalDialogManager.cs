// Replaces Welvidor.WPFAPI's ModalDialogManager (maker's WPF library): placed in a window, it opens a ModalWindow for each
// dialog view model (ModalDlgVM) of the window's view model when that dialog's IsOpen turns true.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Windows;

namespace Welvidor.WPFAPI.Utils
{
    public partial class ModalDialogManager : FrameworkElement
    {
        public ModalDialogManager()
        {
            Visibility = Visibility.Collapsed;
            DataContextChanged += (s, e) =>
            {
                if (e.OldValue is INotifyPropertyChanged oldVm)
                    oldVm.PropertyChanged -= OnOwnerPropertyChanged;
                if (e.NewValue is INotifyPropertyChanged newVm)
                    newVm.PropertyChanged += OnOwnerPropertyChanged;
                if (e.NewValue is ModalDlgVM ownDialog)
                    Watch(ownDialog);
                WatchDialogs(e.NewValue);
            };
        }

        /// <summary>Callback into the native UI that the shown dialogs may use.</summary>
        public Func<IntPtr, object, int> ExternalUICallback { get; set; }

        private void OnOwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WatchDialogs(sender);
        }

        private void WatchDialogs(object ownerVm)
        {
            if (ownerVm == null)
                return;
            foreach (PropertyInfo property in ownerVm.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => typeof(ModalDlgVM).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0))
            {
                if (property.GetValue(ownerVm) is ModalDlgVM dialog)
                {
                    Watch(dialog);
                    if (dialog.IsOpen)
                        Open(dialog);
                }
            }
        }

        private void Watch(ModalDlgVM dialog)
        {
            dialog.PropertyChanged -= OnDialogPropertyChanged;
            dialog.PropertyChanged += OnDialogPropertyChanged;
        }

        private void OnDialogPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is ModalDlgVM dialog))
                return;
            if (e.PropertyName == nameof(ModalDlgVM.IsOpen) && dialog.IsOpen && dialog != DataContext)
                Open(dialog);
            else if (e.PropertyName == nameof(ModalDlgVM.ExecuteShowExternalUI) && dialog.ExecuteShowExternalUI && ExternalUICallback != null)
            {
                Window window = Window.GetWindow(this);
                IntPtr handle = window == null ? IntPtr.Zero : new System.Windows.Interop.WindowInteropHelper(window).Handle;
                dialog.ExternalDialogResult = ExternalUICallback(handle, dialog.ExternalDialogAction);
            }
        }

        private bool m_showing;

        private void Open(ModalDlgVM dialog)
        {
            if (m_showing)
                return;
            m_showing = true;
            try
            {
                ModalWindow window = new ModalWindow(dialog) { Owner = Window.GetWindow(this), Title = dialog.Tittle ?? string.Empty };
                PropertyChangedEventHandler closeOnIsOpen = (s, e) =>
                {
                    if (e.PropertyName == nameof(ModalDlgVM.IsOpen) && !dialog.IsOpen && window.IsVisible)
                        window.Close();
                };
                dialog.PropertyChanged += closeOnIsOpen;
                window.ShowDialog();
                dialog.PropertyChanged -= closeOnIsOpen;
                dialog.IsOpen = false;
            }
            finally
            {
                m_showing = false;
            }
        }
    }
}
