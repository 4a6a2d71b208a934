// Replaces Welvidor.WPFAPI's SimpleItemVM (maker's WPF library): a list item with texts, an id and selection.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM : VMBase
    {
        public SimpleItemVM()
        {
        }

        public SimpleItemVM(string text1, long id)
        {
            Text1 = text1;
            Id = id;
        }

        public SimpleItemVM(string text1, string text2, long id)
        {
            Text1 = text1;
            Text2 = text2;
            Id = id;
        }

        public SimpleItemVM(string text1, string filterText, string text2, long id)
            : this(text1, text2, id)
        {
            FilterText = filterText;
        }

        public string Text1
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public string Text2
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public string FilterText
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public long Id
        {
            get { return PropertyValue<long>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsSelected
        {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public override string ToString()
        {
            return Text1;
        }
    }
}
