// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the outcome kinds of an operation.
namespace Welvidor.RevitCommonUtils;

public partial class COperationResult
{
	public enum ResultType
	{
		SUCCESS = 0,
		WARNING = 1,
		ERROR = 2,
	}
}
