// Stand-in for Autodesk.Revit.DB.FamilySizeTableColumn of the Autodesk Revit API (the host program, which is not rebuilt): the column's spec, from its header cell ("name##spec##unit").
namespace Autodesk.Revit.DB;

public partial class FamilySizeTableColumn
{
	private string spec = string.Empty;

	internal FamilySizeTableColumn(string name, string spec) : this(name)
	{
		this.spec = spec ?? string.Empty;
	}

	/// <summary>Length and angle columns are of those specs; any other column holds plain numbers.</summary>
	public ForgeTypeId GetSpecTypeId()
	{
		switch (spec.ToLowerInvariant())
		{
			case "length": return SpecTypeId.Length;
			case "angle": return SpecTypeId.Angle;
			default: return SpecTypeId.Number;
		}
	}
}
