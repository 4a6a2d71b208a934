// Replaces the maker's MagiCreate connector library: starting the MagiCreate product tool, which is not installed here.
namespace Welvidor;

public static partial class MagiCreateConnect
{
    /// <summary>Result of a start: -1, the tool is not installed, so nothing is started.</summary>
    public static int StartMagiCreate(MagiCreateInfo info, string product) => -1;
}
