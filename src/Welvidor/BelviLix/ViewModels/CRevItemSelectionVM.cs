using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Dialog picking one item of a list (ItemSelectionUC); Message is its prompt.</summary>
    public class CRevItemSelectionVM : ModalDlgVM
    {
        public string Message { get => PropertyValue<string>(); set => SetPropertyValue(value); }
    }
}
