// Replaces Welvidor.WPFAPI's SimpleItemVM (maker's WPF library): the constructors of items with texts only.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM
    {
        public SimpleItemVM(string text1, string text2) : this(text1) { Text2 = text2; }

        public SimpleItemVM(string text1, string text2, string text3, string text4) : this(text1, text2) { Text3 = text3; Text4 = text4; }
    }
}
