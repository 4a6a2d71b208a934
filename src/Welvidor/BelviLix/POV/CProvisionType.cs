namespace Welvidor.BelviLix.POV
{
  /// <summary>
  /// Kinds of provision for void: round or rectangular, through a wall (horizontal) or a floor
  /// (vertical), as an opening or a recess.
  /// </summary>
  internal static class CProvisionType
  {
    internal enum PovType
    {
      ROUND_HORIZONTAL,
      RECT_HORIZONTAL,
      ROUND_VERTICAL,
      RECT_VERTICAL,
      ROUND_HORIZONTAL_RECESS,
      RECT_HORIZONTAL_RECESS,
      ROUND_VERTICAL_RECESS,
      RECT_VERTICAL_RECESS
    }
  }
}
