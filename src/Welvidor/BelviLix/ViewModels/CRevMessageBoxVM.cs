using System.Windows;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Message box dialog (MessageBoxWindow, MessageBoxUC): a message with an icon, an optional
    /// "do not show anymore" check box and an optional cancel button.
    /// </summary>
    public class CRevMessageBoxVM : ModalDlgVM
    {
        public string Message { get => PropertyValue<string>(); set => SetPropertyValue(value); }
        public MessageBoxImage Image { get => PropertyValue<MessageBoxImage>(); set => SetPropertyValue(value); }
        public bool CheckBoxVisible { get => PropertyValue<bool>(); set => SetPropertyValue(value); }
        public bool CancelButtonVisible { get => PropertyValue<bool>(); set => SetPropertyValue(value); }
        public bool DoNotShowAnymore { get => PropertyValue<bool>(); set => SetPropertyValue(value); }

        /// <summary>True when the box was closed with OK.</summary>
        public bool IsDialogResultOK => DialogResult == 1;
    }
}
