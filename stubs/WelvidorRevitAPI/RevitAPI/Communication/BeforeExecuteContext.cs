// Stand-in for Welvidor.RevitAPI.Communication.BeforeExecuteContext of the maker's Revit helper library (not shipped with the sources): called members only.
namespace Welvidor.RevitAPI.Communication
{
    /// <summary>What a replaced command's before-execute handler is given.</summary>
    public partial class BeforeExecuteContext
    {
    }
}
