// Stand-in for Welvidor.RevitAPI.Communication.CanExecuteContext of the maker's Revit helper library (not shipped with the sources): called members only.
namespace Welvidor.RevitAPI.Communication
{
    /// <summary>What a replaced command's can-execute check is given.</summary>
    public partial class CanExecuteContext
    {
    }
}
