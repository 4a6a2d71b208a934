/*
 * A formula-creation dialog view model. It adds combo entries and a read-only selected entry to
 * parameter selection, and it limits when OK can close the dialog.
 */
namespace Welvidor.BelviLix.ViewModels;

using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;
using System.Collections.ObjectModel;
using System.Windows;

public class CRevCreateFormulaDlgVM : CRevParameterSelectionDlgVM, IRevMergeParamFormulaDlgVM
{
    public virtual ObservableCollection<SimpleItemVM> comboItems { get => PropertyValue<ObservableCollection<SimpleItemVM>>(); set => SetPropertyValue(value); }
    public SimpleItemVM selectedItem { get => PropertyValue<SimpleItemVM>(); }
    /// <summary>
    /// OK is enabled only when three checks pass: the dialog is in use, Message is non-empty, and a
    /// parameter is selected. The first check that fails returns false.
    /// </summary>
    protected override bool CanExecuteOKCloseCOmmand()
    {
        if (!InUse)
        {
            return false;
        }
        else if (string.IsNullOrEmpty(Message))
        {
            return false;
        }
        else if (selectedParam == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
