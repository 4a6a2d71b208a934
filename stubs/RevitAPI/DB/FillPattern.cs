// Stand-in for Autodesk.Revit.DB.FillPattern of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FillPattern
{
	public string Name { get; set; } = string.Empty;

	public bool IsSolidFill { get; internal set; }
}
