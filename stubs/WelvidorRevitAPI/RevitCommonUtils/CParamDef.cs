// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a parameter definition (number and name).
namespace Welvidor.RevitCommonUtils;

public partial class CParamDef
{
	public CParamDef(int paramId, string name)
	{
		this.paramId = paramId;
		Name = name;
	}

	public int paramId { get; }

	public string Name { get; }
}
