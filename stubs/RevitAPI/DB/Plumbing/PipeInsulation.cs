// Stand-in for Autodesk.Revit.DB.Plumbing.PipeInsulation of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Plumbing;

public partial class PipeInsulation : InsulationLiningBase
{
	public static PipeInsulation Create(Document document, ElementId hostElementId, ElementId typeId, double thickness) => Create<PipeInsulation>(document, hostElementId, typeId, thickness, BuiltInCategory.OST_PipeInsulations);
}
