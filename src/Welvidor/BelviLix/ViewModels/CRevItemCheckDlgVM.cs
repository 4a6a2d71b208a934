using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Dialog with a list of names to tick (ItemCheckUC); SelectedItems are the ticked names.
    /// </summary>
    public class CRevItemCheckDlgVM : ModalDlgVM
    {
        public CRevItemCheckDlgVM(string title, List<string> items)
        {
            Tittle = title;
            Items = items.Select(s => new SimpleItemVM(s, 0)).ToList();
        }

        public List<SimpleItemVM> Items { get; }

        public List<string> SelectedItems => Items.Where(i => i.IsSelected).Select(i => i.Text1).ToList();
    }
}
