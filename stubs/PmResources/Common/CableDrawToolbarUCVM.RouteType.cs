// Replaces the maker's CableDrawToolbarUCVM.RouteType (PmResources library).
namespace Welvidor.BelviLix.Common
{
    public partial class CableDrawToolbarUCVM
    {
        public enum RouteType
        {
            OrthoOption1,
            SideOption1,
            SideOrthoOption2,
        }
    }
}
