// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): one family parameter of a family template.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class CTemplateParameter
{
	public string name { get; set; }

	/// <summary>The parameter's data type (a spec id).</summary>
	public ForgeTypeId spec { get; set; }

	/// <summary>The parameter group it is shown under.</summary>
	public ForgeTypeId group { get; set; }

	public bool isInstance { get; set; }

	/// <summary>The formula giving the value; empty for none.</summary>
	public string formula { get; set; }
}
