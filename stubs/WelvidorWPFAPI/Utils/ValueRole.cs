// Replaces Welvidor.WPFAPI's ValueRole (maker's WPF library): Role values of a SimpleItemVM that tell what kind of value a parameter item edits.
namespace Welvidor.WPFAPI.Utils
{
    public static partial class ValueRole
    {
        public const int String = 1;
        public const int Bool = 2;
    }
}
