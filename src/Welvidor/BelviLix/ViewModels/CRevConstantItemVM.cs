/*
 * A parameter item for a constant that is edited through a single string-input dialog view model
 * shared by all instances. executeEditCmd passes the item to showEdit, which fetches the shared
 * dialog from editVm, titles it and opens it.
 */
namespace Welvidor.BelviLix.ViewModels;

using Welvidor;
using System.Windows.Input;
using System;
using Welvidor.WPFAPI.ViewModels;

public partial class CRevConstantItemVM : CRevParameterItemVM, IRevEditableItemVM
{
    public event EventHandler? valueChanged;
    public virtual ICommand EditCommand { get; set; } = default!;
    /// <summary>
    /// Static, so every constant item reuses the same dialog; editVm creates it on first need.
    /// </summary>
    static CRevStringInputDlgVM? sm_editVm = null;
    public static CRevStringInputDlgVM editVm(bool firstTime)
    {
        // firstTime replaces the shared dialog with a fresh one; executeEditCmd passes false, so
        // it reuses the existing dialog.
        if (firstTime || (sm_editVm == null))
        {
            sm_editVm = new();
        }

        return sm_editVm;
    }
    /// <summary>
    /// Opens the shared input dialog titled with the item's name; its window shows it while IsOpen.
    /// </summary>
    static void showEdit(ref CRevConstantItemVM item, bool firstTime)
    {
        CRevStringInputDlgVM vm = editVm(firstTime);
        vm.Tittle = item.Name;
        vm.IsOpen = true;
    }
    void executeEditCmd(object dmy)
    {
        CRevConstantItemVM item = this;
        showEdit(ref item, false);
    }
    bool canexecuteEditCmd(object dmy)
    {
        return true;
    }
}
