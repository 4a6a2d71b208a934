// Stand-in for Autodesk.Revit.DB.FormatOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FormatOptions
{
	public FormatOptions()
	{
	}

	public FormatOptions(ForgeTypeId unitTypeId)
	{
		UnitTypeId = unitTypeId;
	}

	public bool UseDefault { get; set; }

	public double Accuracy { get; set; } = 0.01;

	public ForgeTypeId UnitTypeId { get; set; }

	public ForgeTypeId SymbolTypeId { get; set; } = new ForgeTypeId();

	public ForgeTypeId GetUnitTypeId() => UnitTypeId;

	public void SetUnitTypeId(ForgeTypeId unitTypeId) => UnitTypeId = unitTypeId;

	public ForgeTypeId GetSymbolTypeId() => SymbolTypeId;

	public void SetSymbolTypeId(ForgeTypeId symbolTypeId) => SymbolTypeId = symbolTypeId;
}
