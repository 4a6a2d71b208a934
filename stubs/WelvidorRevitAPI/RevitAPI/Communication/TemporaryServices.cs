// Stand-in for Welvidor.RevitAPI.Communication.TemporaryServices of the maker's Revit helper library (not shipped with the sources): called members only.
namespace Welvidor.RevitAPI.Communication
{
    /// <summary>Services a command replacement holds while it is active.</summary>
    public partial class TemporaryServices
    {
    }
}
