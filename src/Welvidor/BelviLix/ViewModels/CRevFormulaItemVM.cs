/*
 * A parameter item that carries a multiplier, an add value and a reference to another parameter
 * item. It is edited through one formula dialog view model shared by all formula items.
 * executeEditCmd hands the item to showEdit, which takes the shared dialog from editVm, titles it,
 * preselects the stored parameter and opens it.
 */
namespace Welvidor.BelviLix.ViewModels;

using Welvidor;
using System.Windows.Input;
using System;
using Welvidor.WPFAPI.ViewModels;

public partial class CRevFormulaItemVM : CRevParameterItemVM, IRevEditableItemVM
{
    public event EventHandler? valueChanged;
    public virtual double multiplier { get => PropertyValue<double>(); set => SetPropertyValue(value); }
    public virtual double add { get => PropertyValue<double>(); set => SetPropertyValue(value); }
    public virtual ICommand EditCommand { get; set; } = default!;
    static CRevCreateFormulaDlgVM? sm_editVm = null;
    /// <summary>
    /// Handed to the dialog as its preselected parameter each time the item is edited.
    /// </summary>
    CRevParameterItemVM m_parameter;
    public static CRevCreateFormulaDlgVM editVm(bool firstTime)
    {
        // firstTime discards the shared dialog, dropping its earlier selection. executeEditCmd
        // passes false, so repeated edits reuse one instance.
        if (firstTime || (sm_editVm == null))
        {
            sm_editVm = new();
        }

        return sm_editVm;
    }
    /// <summary>
    /// Opens the shared formula dialog titled with the item's name, with the item's parameter
    /// chosen; its window shows it while IsOpen.
    /// </summary>
    static void showEdit(ref CRevFormulaItemVM item, bool firstTime)
    {
        CRevCreateFormulaDlgVM vm = editVm(firstTime);
        vm.Tittle = item.Name;
        vm.selectedParam = item.m_parameter;
        vm.IsOpen = true;
    }
    void executeEditCmd(object dmy)
    {
        CRevFormulaItemVM item = this;
        showEdit(ref item, false);
    }
    bool canexecuteEditCmd(object dmy)
    {
        return true;
    }
}
