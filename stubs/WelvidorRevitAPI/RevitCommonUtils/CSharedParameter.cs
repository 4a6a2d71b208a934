// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a shared parameter with its definition.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class CSharedParameter : CParameter
{
	public CSharedParameter(Parameter parameter)
		: base(parameter)
	{
	}

	/// <summary>The definition of the parameter's GUID, or null for a shared parameter that is not one of ours.</summary>
	public CSharedParamDef magiDefinition => CParamDefs.instance(parameter.Element.Document.Application).definition(parameter.GUID);
}
