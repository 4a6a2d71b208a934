// Replaces the maker's CableDrawToolbarUCVM.WiringType (PmResources library).
namespace Welvidor.BelviLix.Common
{
    public partial class CableDrawToolbarUCVM
    {
        public enum WiringType
        {
            Arched,
            Chamfer,
        }
    }
}
