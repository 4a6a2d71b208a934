namespace RalreRen
{
  /// <summary>
  /// The state of one cell, in feet: the clearance found over it, its floor, its top, whether an
  /// element lowered the clearance, and its place against the room with its corners' flags.
  /// </summary>
  public class GridValue
  {
    public double m_clearHeight;
    public double m_bottomOffset;
    public double m_topOffset;
    public bool m_isInitialized;
    public GridPosition m_gridPosition;
    public bool m_isLeftBottomPointInner;
    public bool m_isRightBottomPointInner;
    public bool m_isRightTopPointInner;
    public bool m_isLeftTopPointInner;

    public GridValue(double clearHeight, double bottomOffset, double topOffset)
    {
      m_clearHeight = clearHeight;
      m_bottomOffset = bottomOffset;
      m_topOffset = topOffset;
    }
  }
}
