// Replaces Welvidor.WPFAPI's SimpleListVM (maker's WPF library): a list of SimpleItemVM items, filtered by a condition, announcing the selected one.
using System;
using System.Collections.Generic;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleListVM : VMBase
    {
        public SimpleListVM()
        {
            Items = new List<SimpleItemVM>();
        }

        public event EventHandler ItemSelected;

        public List<SimpleItemVM> Items
        {
            get { return PropertyValue<List<SimpleItemVM>>(); }
            set { SetPropertyValue(value); }
        }

        public SimpleItemVM SelectedItem
        {
            get { return PropertyValue<SimpleItemVM>(); }
            set
            {
                SetPropertyValue(value);
                ItemSelected?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Setting it filters the items by their texts.</summary>
        public string FilterCondition
        {
            get { return PropertyValue<string>(); }
            set
            {
                SetPropertyValue(value);
                foreach (SimpleItemVM item in Items)
                    item.ApplyFilter(value);
            }
        }
    }
}
