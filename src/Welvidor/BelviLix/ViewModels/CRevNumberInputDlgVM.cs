using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Single value input dialog (SingleValueInputUC); Message is the value typed.
    /// </summary>
    public class CRevNumberInputDlgVM : ModalDlgVM
    {
        public string Message { get => PropertyValue<string>(); set => SetPropertyValue(value); }
    }
}
