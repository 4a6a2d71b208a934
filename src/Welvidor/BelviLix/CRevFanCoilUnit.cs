using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.RevitCommonUtils;


namespace Welvidor.BelviLix
{
  /// <summary>
  /// Vastaa 402 FanCoil
  /// </summary>
  public unsafe class CRevFanCoilUnit : CRevAirTerminal, IRevHybridPipeDevice
  {
    private CRevPipeDevice m_pipeDevice;

    public CRevFanCoilUnit()
      : base()
    {
      // Set in the constructor so the fan coil is classified as a fan coil before any fetch reads
      // the classification.
      classification.partClassId = CQpd.partClassId.pcID_FanCoil;

      m_pipeDevice = new CRevPipeDevice();
    }

    #region IRevHybridPipeDevice implementation

    /// <summary>
    /// Element's piping properties comprise flow (in base class) and pipe connections
    /// </summary>
    public virtual CRevPipeDevice pipingElement { get { return m_pipeDevice; } }

    /// <summary>
    /// Initialize Mechanical System property list
    /// </summary>
    /// <param name="sysArray">available mechanical systems in the currently active project instance</param>
    public unsafe void initSystemInfo(CMrvSystemArray* sysArray)
    {
      // First common to both domains
      CMrvSystem* sys = sysArray->findSystem(0, 1);
      if (sys != null)
      {
        // If no system matches, the earlier mechanicalSystem stays in place.
        mechanicalSystem = sys;
      }
      // Then those needed by piping-aspects
      m_pipeDevice.initSystemInfo(sysArray, 1);

      GC.KeepAlive(this);
    }
    #endregion

    /// <summary>
    /// Determine whether Duct connection is allowed or not
    /// </summary>
    public override bool isEndOfDuctAllowed
    {
      // A fan coil never goes onto a duct end or side, and vertical rotation and VAV are always
      // off.
      get { return false; }
    }
    public override bool isSideOfDuctAllowed
    {
      get { return false; }
    }
    public override bool isVerticalRotationAllowed
    {
      get { return false; }
    }
    public override bool isVavDevice
    {
      get { return false; }
    }

    /// <summary>
    /// Fetch data from calculation API local tables common for all device types
    /// </summary>
    /// <param name="productElement">product instance</param>
    public override void fetchCalculationData(CRevProductElement productElement)
    {
      base.fetchCalculationData(productElement);

      // Unlike the beam, this always reads the flow from the element, so a flow adjusted earlier
      // is overwritten.
      double flow = 0;
      if (!productElement.Parameters.tryGetValue2(CSharedParamId.Flow, ref flow, UnitTypeId.LitersPerSecond))
      {
        // A failed read resets the flow to zero.
        flow = 0;
      }
      this.flow = flow;

      // Pass the initialized piping properties forward
      m_pipeDevice.fetchCalculationData(productElement);

      GC.KeepAlive(this);
    }

    public override void fetchProjectData(FamilySymbol fs)
    {
      base.fetchProjectData(fs);

      // Pass the piping properties
      m_pipeDevice.fetchProjectData(fs);

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Initialize product instance data using the MRV Project
    /// </summary>
    /// <param name="activePrj">the currently active project instance</param>
    /// <returns>true if operation was successful</returns>
    /// <remarks>
    /// As QPD class info comes from product family, that comes from code, pass in pcId
    /// 
    /// Check all possibly needed family parameter names...
    /// Comprises Flow parameter in base class
    /// Piping Pressure drop parameters required by m_pipingDevice
    /// </remarks>
    public override unsafe bool fetchMrvData(CMrvProject* activePrj, CQpd.partClassId pcId, string familyId, string prId, string familyName)
    {
      base.fetchMrvData(activePrj, pcId, familyId, prId, familyName);

      // The base result is ignored; the method always returns true.
      m_pipeDevice.fetchMrvData(activePrj, pcId, familyId, prId, familyName);

      GC.KeepAlive(this);
      return true;
    }

    public override CRevResultMessage fetchReplacementData(CRevProductElement oldElem)
    {
      CRevResultMessage returnValue = null;

      // Fetch common ducting device data 
      returnValue = base.fetchReplacementData(oldElem);
      // An error from the ducting side returns before any piping data or flow is read.
      if (returnValue.isError)
      {
        GC.KeepAlive(this);
        return returnValue;
      }

      // Fetch pipe device specific data
      returnValue = m_pipeDevice.fetchReplacementData(oldElem);
      if (returnValue.isError)
      {
        GC.KeepAlive(this);
        return returnValue;
      }

      // Fetch flow as a double
      double v = 0;
      // The read result is ignored, so a missing Flow parameter gives zero flow.
      oldElem.Parameters.tryGetValue(CSharedParamId.Flow, ref v, UnitTypeId.LitersPerSecond);
      this.flow = v;

      return returnValue;
    }

    /// <summary>
    /// Collects information about the element from its Revit instance
    /// </summary>
    /// <param name="rdoc">Document in which the instance exists</param>
    /// <returns>
    /// Installation properties needed to be known about the instance, not from catalogue
    /// </returns>
    public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
    {
      List<CRevProductPropertyGroup> returnValue = null;
      List<CRevProductPropertyGroup> otherPropertyGroups = null;
      CRevProductPropertyGroup otherPropertyGroup = null;

      // First own 
      returnValue = new List<CRevProductPropertyGroup>();
      otherPropertyGroup = CRevProduct.mechanicalGroupWithVolume();
      returnValue.Add(otherPropertyGroup);

      otherPropertyGroups = base.installationProperties(rdoc);
      returnValue.AddRange(otherPropertyGroups);

      GC.KeepAlive(this);
      return returnValue;
    }

    public override bool setSymbolParameters(CRevElement productSymbol)
    {
      // Uses non-short-circuit &, so both the piping and the base writes always run.
      return (m_pipeDevice.setSymbolParameters(productSymbol) & base.setSymbolParameters(productSymbol)) ? true : false;
    }

    public override bool setInstanceParameters(CRevElement productInstance)
    {
      // The base result is ignored; only a failure to join the system can make this method return
      // false.
      base.setInstanceParameters(productInstance);

      // add to system
      if (m_mechanicalSystem != null && m_mechanicalSystem->classification() != 99)
      {
        foreach (CRevConnector con in productInstance.endConnectors)
        {
          // Only supply-air connectors are joined to the fan coil's mechanical system; other
          // connectors are left alone.
          if (con.systemClassification() == (int)MEPSystemClassification.SupplyAir)
          {
            // A null result counts as failure, and the method returns at once, so the piping, flow
            // and elevation values are not written.
            if (productInstance.addToSystem(con, new CRevSystemData(m_mechanicalSystem)) == null)
            {
              GC.KeepAlive(this);

              return false;
            }
          }
        }
      }

      m_pipeDevice.allowOffsetChange = false;
      m_pipeDevice.isOndemand = isOndemand;

      // The piping result is ignored, so a piping failure still returns true.
      m_pipeDevice.setInstanceParameters(productInstance);

      productInstance.Parameters.setValue(CSharedParamId.Flow, m_flow, UnitTypeId.LitersPerSecond);

      // The elevation is written in millimetres from m_offset_mm.
      productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, m_offset_mm, UnitTypeId.Millimeters);

      GC.KeepAlive(this);

      return true;
    }
    public override bool setInstallationParameters(CRevElement productInstance)
    {
      // Both results are ignored; the method always returns true.
      base.setInstallationParameters(productInstance);
      m_pipeDevice.setInstallationParameters(productInstance);

      GC.KeepAlive(this);
      return true;
    }
    /// <summary>
    /// Update product instance parameters from updated data
    /// </summary>
    /// <param name="prElem">product instance</param>
    /// <param name="datasetParameterSelection"></param>
    /// <returns>true if operation was successful</returns>
    /// <remarks>
    /// Update PressureDrop parameters if Element uses flow-derived or input pressure drop
    /// </remarks>
    public override bool updateInstanceParameters(CRevProductElement prElem, List<int> datasetParameterSelection)
    {
      bool bok = false;

      // Calculation data specific for air terminal symbols
      // Also ensures position details are up-to date
      bok = base.updateInstanceParameters(prElem, datasetParameterSelection);

      // Piping pressure drop params are updated separately detecting whether any updates to flow or voltage
      bok = bok | updatePipingPressureDropParameters(prElem, datasetParameterSelection);

      return bok;
    }

    /// <summary>
    /// Sets existing product's installation properties
    /// </summary>
    /// <param name="iData">installation information</param>
    /// <returns>
    /// true if operation was successful
    /// </returns>
    /// <remarks>
    /// fetch installationProperties doesn't check if iData is null, so no reason to do here eighter
    /// </remarks>
    public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
    {
      if (!base.setInstallationData(iData))
        return false;
      // Runs only after the base accepted iData.
      offset = getAndConvertFromMrvUnits(iData, InfoAttribute.Offset);
      installEndOfDuct = getBool(iData, InfoAttribute.IsEndOfDuct);
      upArrow = getBool(iData, InfoAttribute.UpArrow);
      downArrow = getBool(iData, InfoAttribute.DownArrow);
      leftArrow = getBool(iData, InfoAttribute.LeftArrow);
      rightArrow = getBool(iData, InfoAttribute.RightArrow);
      arrowAngle = getAngle(iData, InfoAttribute.ArrowAngle);

      GC.KeepAlive(this);
      return true;
    }

    public override void getConnectionProperties(CRevConnector con, CRevProductConnection connection)
    {
      base.getConnectionData(connection);
      pipingElement.getConnectionProperties(con, connection);

      GC.KeepAlive(this);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          if (m_pipeDevice != null)
          {
            // The pipe device is released before the base; the finally block makes sure the base
            // Dispose still runs.
            m_pipeDevice.Dispose();
          }
          GC.KeepAlive(this);
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }
  }
}
