/*
 * Wraps a Revit MEP space so its design data can be read and written in the units the rest of the
 * program uses. Properties convert the heating load to watts and read shared temperature
 * parameters in Celsius. The airflow methods pick the supply, return or exhaust value by duct
 * system type, and fetchContainingFamilyInstances finds family instances whose space matches this
 * one. The static members need no instance: one maps a space type to a fixed reverberation time
 * and absorption coefficient, and the others flatten boundary segments into curves or resolve a
 * segment to its element. Setters change the model and so need an open Revit transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using System.Threading;
using System.Globalization;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;

using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
  public class CRevSpace : ElementBase, ISpaceDesignData
  {
    private Space m_space;
    private Room m_room;

    /// <summary>
    /// Top = bottom offset + unbounded height, in Revit internal units; for example, a point Z of
    /// 10, a base offset of 0.5 and an unbounded height of 9 give a bottom of 10.5 and a top of
    /// 19.5.
    /// </summary>
    public double absoluteTopOffset
    {
      get
      {
        double retVal = this.absoluteBottomOffset + this.m_space.UnboundedHeight;
        GC.KeepAlive(this);

        return retVal;
      }
    }
    
    public double absoluteBottomOffset
    {
      get
      {
        XYZ p = null;

        // Requires the space to have a point location; otherwise the as cast yields null and
        // reading Point throws.
        p = ((this.m_space as SpatialElement).Location as LocationPoint).Point;

        double retVal = p.Z + m_space.BaseOffset;
        GC.KeepAlive(this);

        return retVal;
      }
    }

    public Space space
    {
      get { return this.m_space; }
    }
    
    /// <summary>
    /// Returns the actual lighting load when the load is based on LoadDesign and the design
    /// lighting load otherwise, with no unit conversion; the power load below follows the same
    /// rule.
    /// </summary>
    public double electricLightingLoad
    {
      get
      {
        double retVal = 0;
        if (this.space.LightingLoadUnit == BaseLoadOn.LoadDesign)
        {
          retVal = this.space.ActualLightingLoad;
        }
        else
        {
          retVal = this.space.DesignLightingLoad;
        }
        GC.KeepAlive(this);

        return retVal;
      }
    }
    
    public double electricPowerLoad
    {
      get
      {
        double retVal = 0;
        if (this.space.PowerLoadUnit == BaseLoadOn.LoadDesign)
        {
          retVal = this.space.ActualPowerLoad;
        }
        else
        {
          retVal = this.space.DesignPowerLoad;
        }
        GC.KeepAlive(this);
        return retVal;
      }
    }
    
    public virtual double DesignHeatingLoad
    {
      get
      {
        // Converts the internal value to watts on read and back on write, so callers always work
        // in watts.
        double retVal = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(this.m_space.DesignHeatingLoad, UnitTypeId.Watts);
        GC.KeepAlive(this);
        return retVal;
      }
      set
      {
        double revitValue = UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Watts);
        this.m_space.DesignHeatingLoad = revitValue;
        GC.KeepAlive(this);
      }
    }
    
    public virtual double DesignCoolingTemperature
    {
      get
      {
        double retVal = 0;
        // retVal starts at 0 and is returned as is if tryGetValue does not set it.
        CElementParameters.tryGetValue(this.m_space, CSharedParamId.e_spaceCoolingTemp, ref retVal, UnitTypeId.Celsius);
        GC.KeepAlive(this);

        return retVal;
      }
      set
      {
        CElementParameters.setValue(this.m_space, CSharedParamId.e_spaceCoolingTemp, value, UnitTypeId.Celsius);
        GC.KeepAlive(this);
      }
    }
    
    public virtual double DesignHeatingTemperature
    {
      get
      {
        double retVal = 0;
        CElementParameters.tryGetValue(this.m_space, CSharedParamId.e_spaceHeatingTemp, ref retVal, UnitTypeId.Celsius);
        GC.KeepAlive(this);

        return retVal;
      }
      set
      {
        CElementParameters.setValue(this.m_space, CSharedParamId.e_spaceHeatingTemp, value, UnitTypeId.Celsius);
        GC.KeepAlive(this);
      }
    }
    
    /// <summary>
    /// Return and exhaust systems read their own airflow; every other system type, supply included,
    /// reads the supply airflow, converted to the given unit.
    /// </summary>
    public double designAirFlow(DuctSystemType systemType, ForgeTypeId unit)
    {
      double retVal = 0;
      if (systemType == DuctSystemType.ReturnAir)
      {
        retVal = UnitUtils.ConvertFromInternalUnits(this.m_space.DesignReturnAirflow, unit);
        GC.KeepAlive(this);
      }
      else if (systemType == DuctSystemType.ExhaustAir)
      {
        retVal = UnitUtils.ConvertFromInternalUnits(this.m_space.DesignExhaustAirflow, unit);
        GC.KeepAlive(this);
      }
      else
      {
        retVal = UnitUtils.ConvertFromInternalUnits(this.m_space.DesignSupplyAirflow, unit);
        GC.KeepAlive(this);
      }
      return retVal;
    }
    
    public void setDesignAirFlow(DuctSystemType systemType, double airFlow, ForgeTypeId unit)
    {
      Thread thread = null;
      CultureInfo ci = null;

      thread = Thread.CurrentThread;
      ci = thread.CurrentCulture;
      try
      {
        // The en-US culture is in effect only while the airflow is written; finally restores the
        // caller's culture even if a setter throws.
        thread.CurrentCulture = new CultureInfo("en-US");
        if (systemType == DuctSystemType.ReturnAir)
        {
          // The return airflow is written only when the space's return airflow is Specified;
          // otherwise the call changes nothing.
          if (this.m_space.ReturnAirflow == ReturnAirflowType.Specified)
          {
            this.m_space.DesignReturnAirflow = UnitUtils.ConvertToInternalUnits(airFlow, unit);
          }
          GC.KeepAlive(this);
        }
        else if (systemType == DuctSystemType.ExhaustAir)
        {
          this.m_space.DesignExhaustAirflow = UnitUtils.ConvertToInternalUnits(airFlow, unit);
        }
        else
        {
          this.m_space.DesignSupplyAirflow = UnitUtils.ConvertToInternalUnits(airFlow, unit);
        }
      }
      finally
      {
        thread.CurrentCulture = ci;
      }
      GC.KeepAlive(this);
    }
    public List<CRevProductElement> fetchContainingFamilyInstances(BuiltInCategory cat)
    {

      IList<Element> intsances = null;
      List<CRevProductElement> equipments = null;
      Space tempSpace = null;
      CRevProductElement newEquipment = null;

      // Collects every family instance of the category in the whole document, then keeps those
      // whose space has this space's Id and wraps each in a new CRevProductElement; the result is
      // empty, never null, when none match.
      intsances = ElementIterGeneric.ElementsCollector<FamilyInstance>(this.m_space.Document)
                                      .OfCategory(cat)
                                      .ToElements();

      equipments = new List<CRevProductElement>();
      foreach (FamilyInstance i in intsances)
      {
        tempSpace = null;
        if (i.TryGetSpace(out tempSpace))
        {
          if ((tempSpace != null))
          {
            if (tempSpace.Id == this.m_space.Id)
            {
              newEquipment = new CRevProductElement(i);
              equipments.Add(newEquipment);
            }
          }
        }
      }
      GC.KeepAlive(this);
      return equipments;
    }
    /// <summary>
    /// Writes a fixed pair through the two pointers, which must point to writable floats; for
    /// example, Office_Lib_Flat gives 1 and 0.15. Any other type throws before anything is written.
    /// </summary>
    public static unsafe void getSpaceTypeCalculationValues(SpaceType sType, float* reverbTime, float* absCoef)
    {
      switch (sType)
      {
        case SpaceType.Radio_Tv:
          *reverbTime = 0.23f;
          *absCoef = 0.4f;
          break;
        case SpaceType.Theater_LectHall:
          *reverbTime = 0.45f;
          *absCoef = 0.25f;
          break;
        case SpaceType.Office_Lib_Flat:
          *reverbTime = 1f;
          *absCoef = 0.15f;
          break;
        case SpaceType.Hospital_Church:
          *reverbTime = 2f;
          *absCoef = 0.1f;
          break;
        case SpaceType.LChurch_Factory:
          *reverbTime = 3.5f;
          *absCoef = 0.05f;
          break;
        default:
          throw new InvalidOperationException("Unknown space type");
      }
    }
    /// <summary>
    /// Flattens every boundary loop into one list, so loop membership is lost; uses default
    /// boundary options and returns an empty list when Revit gives no segments.
    /// </summary>
    public static List<Curve> getBoundarySegments(Space space)
    {
      List<Curve> retVal = null;
      IList<IList<BoundarySegment>> sps = null;
      retVal = new List<Curve>();
      sps = (space as SpatialElement).GetBoundarySegments(new SpatialElementBoundaryOptions());
      if (sps != null)
      {
        foreach (IList<BoundarySegment> i in sps)
        {
          foreach (BoundarySegment b in i)
          {
            retVal.Add(b.GetCurve());
          }
        }
      }
      return retVal;
    }
    /// <summary>
    /// A null document throws; every other failure (a null or invalid segment, a null or invalid
    /// id, a missing or invalid element) returns null instead.
    /// </summary>
    private static Element getBoundaryElement(Document doc, BoundarySegment segment)
    {
      Element retVal = null;
      Element el = null;

      if (doc == null)
      {
        throw new ArgumentException("doc is null");
      }

      if (segment == null)
      {
        retVal = null;
      }
      else if (!segment.IsValidObject)
      {
        retVal = null;
      }
      else if (segment.ElementId == null)
      {
        retVal = null;
      }
      else if (segment.ElementId == ElementId.InvalidElementId)
      {
        retVal = null;
      }
      else
      {
        el = doc.GetElement(segment.ElementId);
        if (el == null)
        {
          retVal = null;
        }
        else if (!el.IsValidObject)
        {
          retVal = null;
        }
        else
        {
          retVal = el;
        }
      }

      return retVal;
    }
  }
}
