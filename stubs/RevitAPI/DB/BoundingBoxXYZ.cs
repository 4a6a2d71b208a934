// Stand-in for Autodesk.Revit.DB.BoundingBoxXYZ of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class BoundingBoxXYZ
{
	public XYZ Min { get; set; } = XYZ.Zero;

	public XYZ Max { get; set; } = XYZ.Zero;

	public Transform Transform { get; set; } = Transform.Identity;

	public bool Enabled { get; set; } = true;
}
