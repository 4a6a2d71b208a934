// Replaces Welvidor.WPFAPI's generic SimpleItemVM<T> (maker's WPF library): a SimpleItemVM that carries an item of type T.
namespace Welvidor.WPFAPI.ViewModels.Generic
{
    public partial class SimpleItemVM<T> : SimpleItemVM
    {
        public SimpleItemVM()
        {
        }

        public SimpleItemVM(string text1, string text2, long id, T item)
            : base(text1, text2, id)
        {
            Item = item;
        }

        public T Item
        {
            get { return PropertyValue<T>(); }
            set { SetPropertyValue(value); }
        }
    }
}
