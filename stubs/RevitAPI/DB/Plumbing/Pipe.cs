// Stand-in for Autodesk.Revit.DB.Plumbing.Pipe of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Plumbing;

public partial class Pipe : MEPCurve
{
	public PipeType PipeType
	{
		get => Document?.GetElement(GetTypeId()) as PipeType;
		set => ChangeTypeId(value.Id);
	}

	public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
	{
		Pipe curve = Create<Pipe>(document, pipeTypeId, levelId, startPoint, endPoint, BuiltInCategory.OST_PipeCurves, Domain.DomainPiping);
		curve.SystemTypeId = systemTypeId;
		return curve;
	}

	internal ElementId SystemTypeId { get; set; } = ElementId.InvalidElementId;
}
