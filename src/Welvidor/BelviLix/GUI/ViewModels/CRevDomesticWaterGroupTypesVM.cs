/*
 * Keeps a type tree for a modal dialog and lets the OK command run only when an item is selected
 * that has a parent, so a root node or no selection keeps OK unavailable.
 */
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;
using ModalDlgVM = Welvidor.WPFAPI.ViewModels.ModalDlgVM;

namespace Welvidor.BelviLix.GUI.ViewModels // CRevDomesticWaterGroupTypesVM
{
    /// <summary>
    /// ViewModel for <see cref="CRevDomesticWaterGroupTypes"/>
    /// </summary>
    public class CRevDomesticWaterGroupTypesVM : ModalDlgVM, IRevDomesticWaterGroupTypesDlgVM
    {
        public CRevDomesticWaterGroupTypesVM(string tittle, TreeVM tree)
        {
            Tittle = tittle;
            TypeTree = tree;
        }

        public TreeVM TypeTree { get; private set; }

        protected override bool CanExecuteOKCloseCOmmand()
        {
            // A missing tree or no selection gives false.
            return TypeTree?.SelectedItem?.Parent != null;
        }
    }
}
