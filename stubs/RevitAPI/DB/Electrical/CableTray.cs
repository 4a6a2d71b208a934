// Stand-in for Autodesk.Revit.DB.Electrical.CableTray of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public partial class CableTray : CableTrayConduitBase
{
	public static CableTray Create(Document document, ElementId typeId, XYZ startPoint, XYZ endPoint, ElementId levelId) =>
		Create<CableTray>(document, typeId, levelId, startPoint, endPoint, BuiltInCategory.OST_CableTray, Domain.DomainCableTrayConduit);
}
