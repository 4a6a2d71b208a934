// Stand-in for Autodesk.Revit.DB.Ellipse of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Ellipse : Curve
{
	public XYZ Center { get; internal set; } = XYZ.Zero;
}
