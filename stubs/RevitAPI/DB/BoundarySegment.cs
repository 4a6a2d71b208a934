// Stand-in for Autodesk.Revit.DB.BoundarySegment of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class BoundarySegment
{
	private readonly Curve curve;

	internal BoundarySegment(Curve curve)
	{
		this.curve = curve;
	}

	public ElementId ElementId { get; internal set; } = ElementId.InvalidElementId;

	public bool IsValidObject => true;

	public Curve GetCurve() => curve;
}
