namespace RalreRen
{
  /// <summary>
  /// One cell of the clear-height grid: its row (along X) and column (along Y).
  /// </summary>
  public class Grid
  {
    public int m_rowIndex;
    public int m_columnIndex;

    public Grid(int rowIndex, int columnIndex)
    {
      m_rowIndex = rowIndex;
      m_columnIndex = columnIndex;
    }
  }
}
