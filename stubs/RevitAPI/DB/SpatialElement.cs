// Stand-in for Autodesk.Revit.DB.SpatialElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

/// <summary>A room, space or area: here a box (the model file gives its min and max corners).</summary>
public partial class SpatialElement : Element
{
	internal Outline Extent { get; set; } = new Outline(XYZ.Zero, XYZ.Zero);

	public string Number { get; set; } = string.Empty;

	public Level Level => Document?.GetElement(LevelId) as Level;

	public double Area => (Extent.MaximumPoint.X - Extent.MinimumPoint.X) * (Extent.MaximumPoint.Y - Extent.MinimumPoint.Y);

	public double Volume => Area * UnboundedHeight;

	public double UnboundedHeight => Extent.MaximumPoint.Z - Extent.MinimumPoint.Z;

	public double BaseOffset { get; set; }

	internal bool Contains(XYZ point) => Extent.Contains(point, 1e-9);

	/// <summary>The four sides of the box at its base, as one loop.</summary>
	public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
	{
		XYZ a = Extent.MinimumPoint, c = Extent.MaximumPoint;
		XYZ b = new XYZ(c.X, a.Y, a.Z), d = new XYZ(a.X, c.Y, a.Z), c0 = new XYZ(c.X, c.Y, a.Z);
		return new List<IList<BoundarySegment>>
		{
			new List<BoundarySegment>
			{
				new BoundarySegment(Line.CreateBound(a, b)), new BoundarySegment(Line.CreateBound(b, c0)),
				new BoundarySegment(Line.CreateBound(c0, d)), new BoundarySegment(Line.CreateBound(d, a))
			}
		};
	}
}
