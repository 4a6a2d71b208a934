/*
 * Sorts Revit elements either by their position along a schematic direction or by the value of one
 * parameter, and which of the two it does depends on the constructor used. In location mode it
 * takes the vector from a's point to b's point and judges it against the direction. In parameter
 * mode it reads a shared parameter by GUID when one is set, otherwise a built-in parameter. It
 * then compares string values with NaturalStringOrderComparer and integer values numerically. Any
 * pair it cannot compare counts as equal.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.WPFAPI.Utils;
namespace Welvidor.BelviLix
{
  internal class CRevCircuitParamComparer : IComparer<Autodesk.Revit.DB.Element>
  {
    private Guid m_guid;
    private BuiltInParameter m_builtInParameter;
    private bool m_compareLocation;
    private XYZ m_shemaDirection;

    /// <summary>
    /// This is the only constructor that sets a direction, so it is the only one that gives
    /// location mode.
    /// </summary>
    public CRevCircuitParamComparer(XYZ shemaDirection)
    {
      this.m_shemaDirection = shemaDirection;
      this.m_compareLocation = true;
      this.m_guid = Guid.Empty;
    }

    public CRevCircuitParamComparer(BuiltInParameter builtInParam)
    {
      this.m_builtInParameter = builtInParam;
      this.m_compareLocation = false;
      this.m_guid = Guid.Empty;
    }

    /// <summary>
    /// m_builtInParameter keeps its default value here, because a non-empty GUID always takes
    /// priority in Compare.
    /// </summary>
    public CRevCircuitParamComparer(Guid guid)
    {
      this.m_guid = guid;
      this.m_compareLocation = false;
    }

    public virtual int Compare(Autodesk.Revit.DB.Element a, Autodesk.Revit.DB.Element b)
    {
      // A null element compares equal to anything.
      if (a == null || b == null)
        return 0;
      if (this.m_compareLocation)
      {
        if (a.Id == b.Id)
        {
          GC.KeepAlive((object) this);
          return 0;
        }
        // Both elements need point locations: for any other location, as yields null and the
        // subtraction below throws.
        LocationPoint location1 = a.Location as LocationPoint;
        LocationPoint location2 = b.Location as LocationPoint;
        XYZ vector = location2.Point - location1.Point;
        // The cross product with basis Y is near zero only when the direction is parallel to Y,
        // such as (0,-1,0). Then elements more than 0.16 apart in X are ordered left to right
        // first: a at X=0.5 and b at X=1.0 gives vector.X=0.5, so a comes first (-1).
        if (XYZ.BasisY.CrossProduct(this.m_shemaDirection).GetLength() < 1E-05)
        {
          if ((double) vector.X > 0.16)
          {
            GC.KeepAlive((object) this);
            return -1;
          }
          if ((double) vector.X < -0.16)
          {
            GC.KeepAlive((object) this);
            return 1;
          }
        }
        // An angle over 90° means b lies behind a along the direction, so a sorts after b. For
        // example, with direction (0,-1,0), a at Y=0 and b at Y=2 give an angle of 180° and a
        // result of 1. An angle of 90° or less returns -1.
        if ((double) this.m_shemaDirection.AngleTo(vector) > 1.5707963267948966)
        {
          GC.KeepAlive((object) this);
          return 1;
        }
        return -1;
      }
      Autodesk.Revit.DB.Parameter parameter1 = (Autodesk.Revit.DB.Parameter) null;
      Autodesk.Revit.DB.Parameter parameter2 = (Autodesk.Revit.DB.Parameter) null;
      // A non-empty GUID means the instance was built by the GUID constructor.
      if (this.m_guid != Guid.Empty)
      {
        parameter1 = a.get_Parameter(this.m_guid);
        parameter2 = b.get_Parameter(this.m_guid);
      }
      else
      {
        parameter1 = a.get_Parameter(this.m_builtInParameter);
        parameter2 = b.get_Parameter(this.m_builtInParameter);
      }
      // If either element lacks the parameter, the pair counts as equal.
      if (parameter1 == null || parameter2 == null)
        return 0;
      if (parameter1.StorageType == StorageType.String && parameter2.StorageType == StorageType.String)
      {
        string asString1 = parameter1.AsString();
        string asString2 = parameter2.AsString();
        NaturalStringOrderComparer stringOrderComparer = new NaturalStringOrderComparer();
        int num = stringOrderComparer.Compare(asString1, asString2);
        GC.KeepAlive((object) this);
        return num;
      }
      // Mixed storage types, and types other than string and integer, compare as equal.
      if (parameter1.StorageType != StorageType.Integer || parameter2.StorageType != StorageType.Integer)
        return 0;
      int integer1 = parameter1.AsInteger();
      int integer2 = parameter2.AsInteger();
      if (integer1 == integer2)
      {
        GC.KeepAlive((object) this);
        return 0;
      }
      if (integer1 > integer2)
        return 1;
      return -1;
    }
  }
}
