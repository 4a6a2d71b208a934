// Stand-in for Autodesk.Revit.DB.Plumbing.PipingSystem of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Plumbing;

public partial class PipingSystem : MEPSystem
{
	public PipeSystemType SystemType { get; set; }

	public ElementSet PipingNetwork => Elements;

	public static PipingSystem Create(Document document, ElementId typeId, string name) => Create<PipingSystem>(document, typeId, name, BuiltInCategory.OST_PipingSystem);

	/// <summary>Whether an element separates two hydronic loops; the stand-in knows no such elements.</summary>
	public static bool IsHydraulicLoopBoundary(Element element) => false;
}
