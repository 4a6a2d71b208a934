// Replaces the maker's CableDrawToolbarUCVM (PmResources library): holds the option enums the cable draw toolbar's XAML names.
namespace Welvidor.BelviLix.Common
{
    public partial class CableDrawToolbarUCVM
    {
    }
}
