namespace Welvidor.BelviLix.POV
{
  /// <summary>
  /// Provision family terms: the view pairs whose 2D symbol a family parameter names.
  /// </summary>
  internal static class CPovFamily
  {
    internal enum SymbolType
    {
      TOP_BOTTOM,
      FRONT_BACK,
      LEFT_RIGHT
    }
  }
}
