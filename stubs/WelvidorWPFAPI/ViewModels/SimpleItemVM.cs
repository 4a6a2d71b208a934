// Replaces Welvidor.WPFAPI's SimpleItemVM (maker's WPF library): a list item with up to four texts, an id, a role, an attached model and selection/activity flags.
using System;
using System.Linq;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM : VMBase, IItemVM, ICloneable
    {
        public SimpleItemVM()
        {
            IsVisible = true;
            IsEnabled = true;
            IsEditable = true;
        }

        public SimpleItemVM(string text1) : this() { Text1 = text1; }

        public SimpleItemVM(string text1, long id) : this(text1) { Id = id; }

        public SimpleItemVM(string text1, string text2, long id) : this(text1, id) { Text2 = text2; }

        public SimpleItemVM(string text1, string text2, string text3, long id) : this(text1, text2, id) { Text3 = text3; }

        public SimpleItemVM(string text1, string text2, string text3, string text4, long id) : this(text1, text2, text3, id) { Text4 = text4; }

        public event EventHandler ActiveStateChanged;

        public string Text1 { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string Text2 { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string Text3 { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string Text4 { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public long Id { get { return PropertyValue<long>(); } set { SetPropertyValue(value); } }

        public Guid UniqueId { get { return PropertyValue<Guid>(); } set { SetPropertyValue(value); } }

        public int Role { get { return PropertyValue<int>(); } set { SetPropertyValue(value); } }

        public int Priority { get { return PropertyValue<int>(); } set { SetPropertyValue(value); } }

        public double ValueDouble { get { return PropertyValue<double>(); } set { SetPropertyValue(value); } }

        public bool ValueBool { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>The model object the item stands for.</summary>
        public object Model { get { return PropertyValue<object>(); } set { SetPropertyValue(value); } }

        public virtual bool IsSelected { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public virtual bool IsActive
        {
            get { return PropertyValue<bool>(); }
            set
            {
                if (IsActive == value)
                    return;
                SetPropertyValue(value);
                ActiveStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual bool IsVisible { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public virtual bool IsEnabled { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public virtual bool IsEditable { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        public virtual bool IsHighlighted { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>Shows the item when any of its texts contains the filter text (case-insensitive); an empty filter shows all.</summary>
        public virtual void ApplyFilter(string filter)
        {
            IsVisible = string.IsNullOrEmpty(filter)
                || new[] { Text1, Text2, Text3, Text4 }.Any(t => t != null && t.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>Filter predicate for a collection view of items: shows visible items.</summary>
        public static bool IsItemVisible(object item)
        {
            return !(item is SimpleItemVM vm) || vm.IsVisible;
        }

        /// <summary>True for an item that may be edited.</summary>
        public static bool IsItemEditable(object item)
        {
            return item is SimpleItemVM vm && vm.IsEditable;
        }

        public virtual object Clone()
        {
            SimpleItemVM clone = (SimpleItemVM)MemberwiseClone();
            clone.ResetValues();
            CloneTo(clone);
            return clone;
        }

        /// <summary>Copies this item's values into the target.</summary>
        protected virtual void CloneTo(SimpleItemVM targetItem)
        {
            CopyValuesTo(targetItem);
        }

        public virtual bool Equals(SimpleItemVM otherItem)
        {
            return otherItem != null && otherItem.Id == Id && otherItem.Text1 == Text1;
        }

        public override string ToString()
        {
            return Text1;
        }
    }
}
