// Stand-in for Autodesk.Revit.DB.FillPatternElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FillPatternElement : Element
{
	internal bool IsSolid { get; set; }

	public FillPattern GetFillPattern() => new FillPattern { Name = Name, IsSolidFill = IsSolid || Name.Contains("Solid") };
}
