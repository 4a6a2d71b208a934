// Stand-in for Autodesk.Revit.DB.BoundingBoxIntersectsFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>Passes elements whose box (from their location) meets the outline.</summary>
public partial class BoundingBoxIntersectsFilter : ElementQuickFilter
{
	private readonly Outline outline;

	private readonly double tolerance;

	public BoundingBoxIntersectsFilter(Outline outline)
		: this(outline, 0, false)
	{
	}

	public BoundingBoxIntersectsFilter(Outline outline, bool inverted)
		: this(outline, 0, inverted)
	{
	}

	public BoundingBoxIntersectsFilter(Outline outline, double tolerance, bool inverted)
	{
		this.outline = outline;
		this.tolerance = tolerance;
		Inverted = inverted;
	}

	internal override bool Passes(Element element) => element.get_BoundingBox(null) is BoundingBoxXYZ box && outline.Intersects(new Outline(box.Min, box.Max), tolerance);
}
