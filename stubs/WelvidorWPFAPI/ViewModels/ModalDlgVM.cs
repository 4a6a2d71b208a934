// Replaces Welvidor.WPFAPI's ModalDlgVM (maker's WPF library): view model of a dialog shown inside a window by its ModalDialogManager; DialogResult 1 is OK.
using Welvidor.WPFAPI.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class ModalDlgVM : VMBase
    {
        public ModalDlgVM()
        {
            OKCloseCommand = new RelayCommand(o => ExecuteOKCloseCommand(), o => CanExecuteOKCloseCOmmand());
            CloseCommand = new RelayCommand(o => ExecuteCloseCommand(), o => CanExecuteCloseCommand());
        }

        public string Tittle { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        /// <summary>Setting it true opens the dialog; closing sets it false.</summary>
        public bool IsOpen { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>1 when the dialog closed with OK, 0 otherwise.</summary>
        public int DialogResult { get { return PropertyValue<int>(); } set { SetPropertyValue(value); } }

        /// <summary>Turning it true asks the window's ModalDialogManager to run its external UI callback with ExternalDialogAction.</summary>
        public bool ExecuteShowExternalUI { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public object ExternalDialogAction { get { return PropertyValue<object>(); } set { SetPropertyValue(value); } }

        /// <summary>What the external UI callback returned.</summary>
        public int ExternalDialogResult { get { return PropertyValue<int>(); } set { SetPropertyValue(value); } }

        public RelayCommand OKCloseCommand { get; }

        public RelayCommand CloseCommand { get; }

        public virtual void OnWindowLoaded()
        {
        }

        protected virtual bool CanExecuteOKCloseCOmmand()
        {
            return true;
        }

        protected virtual bool CanExecuteCloseCommand()
        {
            return true;
        }

        protected virtual void ExecuteOKCloseCommand()
        {
            DialogResult = 1;
            IsOpen = false;
        }

        protected virtual void ExecuteCloseCommand()
        {
            DialogResult = 0;
            IsOpen = false;
        }
    }
}
