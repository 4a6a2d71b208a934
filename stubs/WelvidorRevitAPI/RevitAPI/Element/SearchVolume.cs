// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): a box in which elements are searched for.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

public partial class SearchVolume
{
	public SearchVolume(Outline outline)
	{
		Outline = outline;
	}

	public Outline Outline { get; }

	/// <summary>True when the position lies in the box, or the box of one of the solids meets it (within the tolerance).</summary>
	public bool IsMatching(ICollection<Solid> solids, XYZ position, double tolerance)
	{
		if (position != null && Outline.Contains(position, tolerance))
			return true;
		foreach (Solid s in solids ?? (ICollection<Solid>)new List<Solid>())
		{
			BoundingBoxXYZ b = s.GetBoundingBox();
			if (b != null && Outline.Intersects(new Outline(b.Transform.OfPoint(b.Min), b.Transform.OfPoint(b.Max)), tolerance))
				return true;
		}
		return false;
	}
}
