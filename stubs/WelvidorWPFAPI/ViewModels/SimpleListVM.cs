// Replaces Welvidor.WPFAPI's SimpleListVM (maker's WPF library): a list of SimpleItemVM items with a selected one.
using System.Collections.ObjectModel;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleListVM : VMBase
    {
        public ObservableCollection<SimpleItemVM> Items { get; } = new ObservableCollection<SimpleItemVM>();

        public SimpleItemVM SelectedItem
        {
            get { return PropertyValue<SimpleItemVM>(); }
            set { SetPropertyValue(value); }
        }
    }
}
