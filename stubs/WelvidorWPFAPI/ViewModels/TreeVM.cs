// Replaces Welvidor.WPFAPI's TreeVM (maker's WPF library): a tree of TreeItemVM nodes with a selected item.
using System.Collections.ObjectModel;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeVM : VMBase
    {
        public TreeVM()
        {
        }

        public TreeVM(string title)
        {
            Title = title;
        }

        public string Title
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<TreeItemVM> Nodes { get; } = new ObservableCollection<TreeItemVM>();

        public virtual TreeItemVM SelectedItem
        {
            get { return PropertyValue<TreeItemVM>(); }
            set { SetPropertyValue(value); }
        }
    }
}
