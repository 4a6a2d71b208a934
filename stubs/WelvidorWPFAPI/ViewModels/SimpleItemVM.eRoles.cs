// Replaces Welvidor.WPFAPI's SimpleItemVM.eRoles (maker's WPF library): roles of special list items.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class SimpleItemVM
    {
        public enum eRoles
        {
            KEEP_VALUE = 1,
        }
    }
}
