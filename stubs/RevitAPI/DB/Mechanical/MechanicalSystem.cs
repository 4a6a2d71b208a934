// Stand-in for Autodesk.Revit.DB.Mechanical.MechanicalSystem of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public partial class MechanicalSystem : MEPSystem
{
	public DuctSystemType SystemType { get; set; }

	public ElementSet DuctNetwork => Elements;

	public static MechanicalSystem Create(Document document, ElementId typeId, string name) => Create<MechanicalSystem>(document, typeId, name, BuiltInCategory.OST_DuctSystem);
}
