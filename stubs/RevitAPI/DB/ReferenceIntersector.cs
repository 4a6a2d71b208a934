// Stand-in for Autodesk.Revit.DB.ReferenceIntersector of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>Casts rays at element faces; elements have no drawn geometry here, so a ray hits nothing.</summary>
public partial class ReferenceIntersector
{
	public ReferenceIntersector(ElementFilter filter, FindReferenceTarget targetType, View3D view)
	{
	}

	public ReferenceWithContext FindNearest(XYZ origin, XYZ direction) => null;
}
