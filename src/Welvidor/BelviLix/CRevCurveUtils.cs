/*
 * Declares an empty utility class whose constructor does nothing.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public class CRevCurveUtils
  {
    public CRevCurveUtils()
    {
      return;
    }
  }
}
