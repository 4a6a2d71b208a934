// Replaces Welvidor.WPFAPI's SimpleItemRole (maker's WPF library): Role values of a SimpleItemVM that the views show specially.
namespace Welvidor.WPFAPI.Utils
{
    public static partial class SimpleItemRole
    {
        public const int FIXED = 1;
        public const int BOLD = 2;
    }
}
