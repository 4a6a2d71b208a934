// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the definition of one of the maker's non-shared parameters.
namespace Welvidor.RevitCommonUtils;

public partial class CParamDefs
{
	/// <summary>A non-shared parameter goes by its id's name, as ParameterKey finds it.</summary>
	public CParamDef definition(CParamId id) => new CParamDef((int)id, id.ToString());
}
