// Stand-in for Autodesk.Revit.DB.Architecture.Room of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Architecture;

public partial class Room : SpatialElement
{
	public bool IsPointInRoom(XYZ point) => Contains(point);
}
