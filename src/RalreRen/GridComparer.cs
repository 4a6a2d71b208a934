using System.Collections.Generic;

namespace RalreRen
{
  /// <summary>
  /// Cells are equal when their row and column are, so a new Grid finds its entry.
  /// </summary>
  public class GridComparer : IEqualityComparer<Grid>
  {
    public bool Equals(Grid x, Grid y)
    {
      return x.m_rowIndex == y.m_rowIndex && x.m_columnIndex == y.m_columnIndex;
    }

    public int GetHashCode(Grid grid)
    {
      return grid.m_rowIndex * 397 ^ grid.m_columnIndex;
    }
  }
}
