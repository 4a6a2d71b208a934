// Stand-in for Autodesk.Revit.DB.Mechanical.DuctInsulation of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public partial class DuctInsulation : InsulationLiningBase
{
	public static DuctInsulation Create(Document document, ElementId hostElementId, ElementId typeId, double thickness) => Create<DuctInsulation>(document, hostElementId, typeId, thickness, BuiltInCategory.OST_DuctInsulations);
}
