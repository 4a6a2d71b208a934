using Autodesk.Revit.DB;

namespace BelviLixUtil
{
  /// <summary>
  /// Rules of the clash engine's analyses.
  /// </summary>
  public static class RevitCommon
  {
    /// <summary>
    /// An element whose underside is less than ignoreHeight above the floor (furniture, fittings
    /// standing on it) does not lower the clear height.
    /// </summary>
    public static bool IsIgnoredByLowerHeight(Category category, double elementBottomZ, double floorZ, double ignoreHeight)
    {
      return elementBottomZ - floorZ < ignoreHeight;
    }
  }
}
