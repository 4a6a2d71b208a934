// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): orders points by their distance to a point.
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public partial class DistanceComparer : IComparer<XYZ>
{
	private readonly XYZ m_point;
	private readonly ListSortDirection m_direction;

	public DistanceComparer(XYZ point, ListSortDirection direction)
	{
		m_point = point;
		m_direction = direction;
	}

	/// <summary>Nearest first when ascending, farthest first when descending.</summary>
	public int Compare(XYZ a, XYZ b)
	{
		int result = a.DistanceTo(m_point).CompareTo(b.DistanceTo(m_point));
		return m_direction == ListSortDirection.Ascending ? result : -result;
	}
}
