/*
 * Holds drawing settings as a mutable data object: an angle kept both as an integer id and in
 * radians, an offset, curve type and size choices, code strings, and lock and drawing flags. Each
 * property reads or writes only its own backing field, with no validation and no link between
 * fields. Callers therefore keep related values consistent themselves. The constructor sets
 * defaults, and any field it skips keeps the language default.
 */
using System;
using System.Windows.Controls;

namespace Welvidor.BelviLix
{
  using Autodesk.Revit.DB ;

  using RevitTransaction = Autodesk.Revit.DB.Transaction;
 
  using Welvidor.RevitCommonUtils;

  using Welvidor.RevitAPI.Common;
  
  public class CRevAngleToHorizontalSettings
  {
    /// <summary>
    /// Stored apart from m_angle_rad, and neither setter updates the other. A caller changing one
    /// must also set the other to keep them matching.
    /// </summary>
    int m_angle_id;
    double  m_angle_rad;
    /// <summary>
    /// Backs the selectedBendRadius property. The constructor never assigns it, so it starts at
    /// 0.0.
    /// </summary>
    double m_selectedBandRadius;
    double  m_offset;
    CRevCurveType m_curveType;
    PreferredJunctionType m_curveJunctionType;
    FamilySymbol m_curveBranchType;
    DimensionData m_curveSize;
    string m_curveInsulation;
    string m_sizingMethod;
    string m_installationCode;
    string m_installationCodeDescription;
    string m_statusCode;
    string m_statusCodeDescription;
    bool m_lockDiameter;
    bool m_lockWidth;
    bool m_lockHeight;
    bool m_continueDrawing;
    bool m_createSide;

    /// <summary>
    /// Defaults: angle_rad is π/2 (about 1.5708 rad, or 90 degrees) and offset is 0.0. The
    /// reference-typed settings start null, so readers must check them before use.
    /// </summary>
    public CRevAngleToHorizontalSettings()
    {
      angle_id = 6;
      angle_rad = Math.PI/2.0;
      offset = 0.0;
      curveType = null;
      // The only choice-type field given a non-null default, so code that reads it always gets a
      // defined junction preference.
      curveJunctionType = PreferredJunctionType.Tap;
      curveBranchType = null;
      curveSize = null;
      curveInsulation = null;
      installationCode=null;
      statusCode=null;
      lockDiameter = false;
      lockWidth = false;
      lockHeight = false;
      sizingMethod=null;
      continueDrawing = false;
      
    }
    
   
    
    public int angle_id
    {
      set
      {
        this.m_angle_id = value;
      }
      get
      {
        return this.m_angle_id;
      }
    }
    public double angle_rad
    {
      set
      {
        this.m_angle_rad = value;
      }
      get
      {
        return this.m_angle_rad;
      }
    }
    /// <summary>
    /// The public name differs from its backing field m_selectedBandRadius. Code searching for
    /// either name should look for both.
    /// </summary>
    public double selectedBendRadius
    {
      set
      {
        this.m_selectedBandRadius = value;
      }
      get
      {
        return this.m_selectedBandRadius;
      }
    }
    public double offset
    {
      set
      {
        this.m_offset = value;
      }
      get
      {
        return this.m_offset;
      }
    }
    public CRevCurveType curveType
    {
      set
      {
        this.m_curveType = value;
      }
      get
      {
        return this.m_curveType;
      }
    }
    public PreferredJunctionType curveJunctionType
    {
      set
      {
        this.m_curveJunctionType = value;
      }
      get
      {
        return this.m_curveJunctionType;
      }
    }
    public FamilySymbol curveBranchType
    {
      set
      {
        this.m_curveBranchType = value;
      }
      get
      {
        return this.m_curveBranchType;
      }
    }
    public DimensionData curveSize
    {
      set
      {
        this.m_curveSize = value;
      }
      get
      {
        return this.m_curveSize;
      }
    }
    public string curveInsulation
    {
      set
      {
        this.m_curveInsulation = value;
      }
      get
      {
        return this.m_curveInsulation;
      }
    }
    public string sizingMethod
    {
      set
      {
        this.m_sizingMethod = value;
      }
      get
      {
        return this.m_sizingMethod;
      }
    }
    public string installationCode
    {
      set
      {
        this.m_installationCode = value;
      }
      get
      {
        return this.m_installationCode;
      }
    }
    /// <summary>
    /// Independent of installationCode, so setting a code leaves this description unchanged. It
    /// starts null because the constructor never assigns it.
    /// </summary>
    public string installationCodeDescription
    {
      set
      {
        this.m_installationCodeDescription= value;
      }
      get
      {
        return this.m_installationCodeDescription;
      }
    }
    public string statusCode
    {
      set
      {
        this.m_statusCode= value;
      }
      get
      {
        return this.m_statusCode;
      }
    }
     /// <summary>
     /// Likewise independent of statusCode, and null until set, because the constructor skips it.
     /// </summary>
     public string statusCodeDescription
    {
      set
      {
        this.m_statusCodeDescription= value;
      }
      get
      {
        return this.m_statusCodeDescription;
      }
    }
    public bool lockDiameter
    {
      set
      {
        this.m_lockDiameter = value;
      }
      get
      {
        return this.m_lockDiameter;
      }
    }
    public bool lockWidth
    {
      set
      {
        this.m_lockWidth = value;
      }
      get
      {
        return this.m_lockWidth;
      }
    }
    public bool lockHeight
    {
      set
      {
        this.m_lockHeight = value;
      }
      get
      {
        return this.m_lockHeight;
      }
    }
    public bool continueDrawing
    {
      set
      {
        m_continueDrawing = value;
      }
      get
      {
        return this.m_continueDrawing;
      }
    }
    /// <summary>
    /// Not assigned in the constructor, so it is false until a caller sets it.
    /// </summary>
    public bool createSide
    {
      set
      {
        this.m_createSide = value;
      }
      get
      {
        return this.m_createSide;
      }
    }
  }
}
