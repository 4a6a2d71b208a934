/*
 * A number-input dialog view model extended with a nested item-selection view model, the currently
 * chosen parameter item, and a command for choosing it.
 */
namespace Welvidor.BelviLix.ViewModels;

using Welvidor.WPFAPI.Utils;
using System.Windows;
using Welvidor.WPFAPI.ViewModels;

public class CRevParameterSelectionDlgVM : CRevNumberInputDlgVM
{
    public virtual CRevItemSelectionVM paramSelectDlg { get => PropertyValue<CRevItemSelectionVM>(); }
    public virtual CRevParameterItemVM selectedParam { get => PropertyValue<CRevParameterItemVM>(); set => SetPropertyValue(value); }
    public RelayCommand selectParamCommand { get;  set; } = default!;
}
