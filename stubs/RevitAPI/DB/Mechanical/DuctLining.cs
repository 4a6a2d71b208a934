// Stand-in for Autodesk.Revit.DB.Mechanical.DuctLining of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public partial class DuctLining : InsulationLiningBase
{
	public static DuctLining Create(Document document, ElementId hostElementId, ElementId typeId, double thickness) => Create<DuctLining>(document, hostElementId, typeId, thickness, BuiltInCategory.OST_DuctLinings);
}
