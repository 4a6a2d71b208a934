// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): orders sized things by their profile area.
using System.Collections.Generic;

namespace Welvidor.RevitAPI.Common;

public partial class DimensionComparer : IComparer<IDimensional>
{
	private readonly bool m_inversed;

	private DimensionComparer(bool inversed)
	{
		m_inversed = inversed;
	}

	/// <summary>Smallest first.</summary>
	public static DimensionComparer Normal { get; } = new DimensionComparer(false);

	/// <summary>Biggest first.</summary>
	public static DimensionComparer Inversed { get; } = new DimensionComparer(true);

	public int Compare(IDimensional x, IDimensional y)
	{
		int result = new DimensionDataComparer().Compare(x?.Dimensions, y?.Dimensions);
		return m_inversed ? -result : result;
	}
}
