// Stand-in for Autodesk.Revit.DB.Electrical.Conduit of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Electrical;

public partial class Conduit : CableTrayConduitBase
{
	public static Conduit Create(Document document, ElementId typeId, XYZ startPoint, XYZ endPoint, ElementId levelId) =>
		Create<Conduit>(document, typeId, levelId, startPoint, endPoint, BuiltInCategory.OST_Conduit, Domain.DomainCableTrayConduit);
}
