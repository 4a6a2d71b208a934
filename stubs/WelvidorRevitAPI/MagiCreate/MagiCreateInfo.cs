// Replaces the maker's MagiCreate connector library: the start information handed to the MagiCreate product tool.
namespace Welvidor;

public partial class MagiCreateInfo
{
}
