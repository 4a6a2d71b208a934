// Replaces Welvidor.WPFAPI's SimpleItemVM (maker's WPF library): the constructor with two texts.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM
    {
        public SimpleItemVM(string text1, string text2) : this(text1) { Text2 = text2; }
    }
}
