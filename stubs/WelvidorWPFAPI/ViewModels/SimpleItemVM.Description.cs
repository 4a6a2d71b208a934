// Replaces Welvidor.WPFAPI's SimpleItemVM.Description (maker's WPF library): the item's text as shown in lists; subclasses give their own.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM
    {
        public virtual string Description => ToString();
    }
}
