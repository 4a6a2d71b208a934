// Replaces Welvidor.WPFAPI's generic SimpleItemVM<T> (maker's WPF library): a SimpleItemVM with an attachment of type T.
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.ViewModels.Generic
{
    public partial class SimpleItemVM<T> : SimpleItemVM, IItemVM<T>
    {
        public SimpleItemVM() { }

        public SimpleItemVM(T attachment) { Attachment = attachment; }

        public SimpleItemVM(string text1, T attachment) : base(text1) { Attachment = attachment; }

        public SimpleItemVM(string text1, long id, T attachment) : base(text1, id) { Attachment = attachment; }

        public SimpleItemVM(string text1, string text2, long id, T attachment) : base(text1, text2, id) { Attachment = attachment; }

        public SimpleItemVM(string text1, string text2, string text3, long id, T attachment) : base(text1, text2, text3, id) { Attachment = attachment; }

        public SimpleItemVM(string text1, string text2, string text3, string text4, long id, T attachment) : base(text1, text2, text3, text4, id) { Attachment = attachment; }

        public T Attachment
        {
            get { return PropertyValue<T>(); }
            set { SetPropertyValue(value); Model = value; }
        }
    }
}
