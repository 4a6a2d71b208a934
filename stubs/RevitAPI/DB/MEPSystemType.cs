// Stand-in for Autodesk.Revit.DB.MEPSystemType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class MEPSystemType : ElementType
{
	public MEPSystemClassification SystemClassification { get; internal set; }

	public SystemCalculationLevel CalculationLevel { get; set; } = SystemCalculationLevel.All;

	public Color LineColor { get; set; } = Color.InvalidColorValue;

	public ElementId LinePatternId { get; set; } = ElementId.InvalidElementId;

	public int LineWeight { get; set; } = -1;

	public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;

	public string Abbreviation { get; set; } = string.Empty;
}
