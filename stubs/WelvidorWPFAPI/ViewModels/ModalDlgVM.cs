// Replaces Welvidor.WPFAPI's ModalDlgVM (maker's WPF library): view model of a dialog shown inside a window by its ModalDialogManager.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class ModalDlgVM : VMBase
    {
        public string Tittle
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>Setting it true opens the dialog; the dialog sets it false when it closes.</summary>
        public bool IsOpen
        {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
    }
}
