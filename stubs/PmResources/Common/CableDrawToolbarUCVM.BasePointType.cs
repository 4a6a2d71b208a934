// Replaces the maker's CableDrawToolbarUCVM.BasePointType (PmResources library).
namespace Welvidor.BelviLix.Common
{
    public partial class CableDrawToolbarUCVM
    {
        public enum BasePointType
        {
            Center,
            NearestConnector,
            Free,
            CircuitConnection,
        }
    }
}
