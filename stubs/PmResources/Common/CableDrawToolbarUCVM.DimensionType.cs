// Replaces the maker's CableDrawToolbarUCVM.DimensionType (PmResources library).
namespace Welvidor.BelviLix.Common
{
    public partial class CableDrawToolbarUCVM
    {
        public enum DimensionType
        {
            AngularDimension,
            LinearDimension,
        }
    }
}
