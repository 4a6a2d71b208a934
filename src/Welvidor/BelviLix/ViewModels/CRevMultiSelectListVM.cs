using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Modal dialog that lists items to pick several of; SelectedItems holds the picked ones.
    /// </summary>
    public class CRevMultiSelectListVM : ModalDlgVM
    {
        public CRevMultiSelectListVM(string tittle, List<SimpleItemVM> items)
        {
            Tittle = tittle;
            Items = new CRevMultiSelListCollectionView<SimpleItemVM>(items);
        }

        public CRevMultiSelListCollectionView<SimpleItemVM> Items { get; private set; }

        public List<SimpleItemVM> SelectedItems
        {
            get { return Items.SelectedItems.ToList(); }
        }
    }
}
