// Replaces the maker's Enables (PmResources library): feature switches for the UI; every feature is on.
namespace Welvidor.BelviLix.Common
{
    public partial class Enables
    {
        public bool EnableCableDimensioning { get; set; } = true;
    }
}
