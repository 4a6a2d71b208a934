// Stand-in for Autodesk.Revit.DB.Electrical.CableTrayType of the Autodesk Revit API: the type's shape (ladder or channel).
namespace Autodesk.Revit.DB.Electrical;

public partial class CableTrayType
{
	public CableTrayShape ShapeType { get; internal set; } = CableTrayShape.ChannelCableTray;
}
