/*
 * Static checks for acoustic input values, plus a lookup of the space that contains a point.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
  public class CRevSpaceUtils
  {
    /// <summary>
    /// Accepts values in (0, 1]: 0 fails and 1 passes. err is written only on failure, so on
    /// success it keeps whatever the caller passed.
    /// </summary>
    public static bool checkAbsCoef(float val, ref string err)
    {
      bool retVal = false;
      if (val <= 0)
      {
        err = CRevString.localStr(60550, "Must be greater than zero");
        retVal = false;
      }
      else if (val > 1)
      {
        err = CRevString.localStr(60552, "Must be smaller or equal to one");
        retVal = false;
      }
      else
      {
        retVal = true;
      }
      return retVal;
    }
    
    /// <summary>
    /// Same rule with an upper bound of 10: 10 passes and 10.5 fails.
    /// </summary>
    public static bool checkReverbTime(float val, ref string err)
    {
      bool retVal = false;
      if (val <= 0)
      {
        err = CRevString.localStr(60550, "Must be greater than zero");
        retVal = false;
      }
      else if (val > 10)
      {
        err = CRevString.localStr(60564, "Value too high.");
        retVal = false;
      }
      else
      {
        retVal = true;
      }
      return retVal;
    }
    
    /// <summary>
    /// Returns the first space in list order that contains the point, or null when none does or the
    /// list is empty.
    /// </summary>
    public static Space spaceByPoint(List<Space> spaces, XYZ point)
    {
      bool isInSpace;

      Space retVal = null;

      isInSpace = true;
      foreach (Space s in spaces)
      {
        if (s.IsPointInSpace(point) == isInSpace)
        {
          retVal = s;
          break;
        }
      }

      return retVal;
    }
  }
}
