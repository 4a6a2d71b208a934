// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): a rectangle in a face's UV space split into cells.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;

public partial class UVGrid
{
	private readonly UV m_min;
	private readonly UV m_max;
	private readonly int m_countU;
	private readonly int m_countV;

	public UVGrid(UV min, UV max, int countU, int countV)
	{
		m_min = min;
		m_max = max;
		m_countU = countU;
		m_countV = countV;
	}

	/// <summary>The centre of the cell (counted from 0 at the min corner).</summary>
	public UV GetCellCenter(int cellU, int cellV)
	{
		double du = (m_max.U - m_min.U) / m_countU, dv = (m_max.V - m_min.V) / m_countV;
		return new UV(m_min.U + (cellU + 0.5) * du, m_min.V + (cellV + 0.5) * dv);
	}
}
