namespace RalreRen
{
  /// <summary>
  /// Where a cell lies against the room boundary. A cell not yet classified holds the default 0,
  /// which is none of these.
  /// </summary>
  public enum GridPosition
  {
    InnerOfBoundary = 1,
    OuterOfBoundary = 2,
    IntersectionWithBoundary = 3,
  }
}
