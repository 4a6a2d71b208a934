using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Vastaa 401 ContinuousHeatBeam
  /// </summary>
  public unsafe class CRevCoolingBeam : CRevAirTerminal, IRevHybridPipeDevice
  {
    /// <summary>
    /// Defaults to false in the constructor and nothing shown sets it, so end-of-duct installation
    /// stays off unless it is set elsewhere.
    /// </summary>
    private bool m_hasDuctConnection;
    /// <summary>
    /// Only read and written through dT_C; nothing shown uses it in a calculation.
    /// </summary>
    private double m_dT_C;
    private CRevPipeDevice m_pipeDevice;

    public CRevCoolingBeam()
      : base()
    {
      classification.partClassId = CQpd.partClassId.pcID_BeamRadiator;
      m_hasDuctConnection = false;
      // The piping half is owned by this object and released in Dispose, so every fetch and set
      // step below must forward to it.
      m_pipeDevice = new CRevPipeDevice();
    }

    #region IRevHybridPipeDevice implementation

    /// <summary>
    /// Element's piping properties comprise flow (in base class) and pipe connections
    /// </summary>
    public virtual CRevPipeDevice pipingElement { get { return m_pipeDevice; } }

    public override unsafe void fetchProductSelectionDlgData(CMrvProjectQb* qbPrj, CQpd.partClassId pcId,
      CPrjProduct* pr, CMrvProject* activePrj)
    {
      // The base fetch has to run first: the product id, code, family id and family name copied
      // below are filled in by it.
      base.fetchProductSelectionDlgData(qbPrj, pcId, pr, activePrj);
      // NOTE! Copy attributes needed to pipingElement-object upon fetching MRV data!
      m_pipeDevice.productId = productId;
      m_pipeDevice.productCode = productCode;
      m_pipeDevice.productFamilyId = productFamilyId;
      m_pipeDevice.familyName = familyName;
      // Then fetch QPD data
      m_pipeDevice.fetchProductSelectionDlgData(qbPrj, pcId, pr, activePrj);

      // Keeps this object reachable until the nested calls return, so a finalizer cannot run
      // Dispose while they are still in progress.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Initialize Mechanical System property list
    /// </summary>
    /// <param name="sysArray">available mechanical systems in the currently active project instance</param>
    public unsafe void initSystemInfo(CMrvSystemArray* sysArray)
    {
      // First common to both domains
      CMrvSystem* sys = sysArray->findSystem(0, 1);
      // If no system matches, the current mechanicalSystem is kept rather than cleared.
      if (sys != null)
      {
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
    /// <remarks>
    /// Beam might have DuctMechanics implementation and it might be useful to allow user changing the default of no duct
    /// </remarks>
    public override bool isEndOfDuctAllowed
    {
      // Both this flag and the base rule must allow it; with the flag false the answer is false
      // whatever the base says.
      get { return m_hasDuctConnection && base.isEndOfDuctAllowed; }
    }
    public override bool isSideOfDuctAllowed
    {
      get { return false; }
    }
    public override bool isVerticalRotationAllowed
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

      // A flow that is already non-zero counts as user-adjusted and is kept; only zero is
      // refreshed from the element.
      if (flow == 0) // not fetch if flow has been adjusted
      {
        double flow = 0;
        if (!productElement.Parameters.tryGetValue2(CSharedParamId.Flow, ref flow, UnitTypeId.LitersPerSecond))
        {
          // A failed read resets to zero, so the beam ends up with zero flow rather than a partial
          // value.
          flow = 0;
        }
        this.flow = flow;
      }

      // Pass the initialized piping properties forward
      m_pipeDevice.fetchCalculationData(productElement);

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
    public override unsafe bool fetchMrvData(CMrvProject* activePrj, CQpd.partClassId pcId, string familyId,
      string prId, string familyName)
    {
      base.fetchMrvData(activePrj, pcId, familyId, prId, familyName);

      // The return value of the base call is ignored, so this method returns true even when the
      // base fetch fails.
      m_pipeDevice.fetchMrvData(activePrj, pcId, familyId, prId, familyName);

      GC.KeepAlive(this);
      return true;
    }

    public override void fetchProjectData(FamilySymbol fs)
    {
      base.fetchProjectData(fs);

      m_pipeDevice.fetchProjectData(fs);

      GC.KeepAlive(this);
    }

    public override CRevResultMessage fetchReplacementData(CRevProductElement oldElem)
    {
      CRevResultMessage returnValue = null;

      // Fetch common ducting device data 
      returnValue = base.fetchReplacementData(oldElem);
      // An error from the ducting side stops here, so no piping data or flow is read for the
      // replacement.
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

      // Fetch flow
      double v = 0;
      // The read result is ignored: if the Flow parameter is missing, v stays 0 and the flow
      // becomes zero.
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

      otherPropertyGroups = base.installationProperties(rdoc); // Airterminal related properties from base class
      returnValue.AddRange(otherPropertyGroups);

      GC.KeepAlive(this);
      return returnValue;
    }

    public override bool setSymbolParameters(CRevElement productSymbol)
    {
      // Uses non-short-circuit &, so both the piping and the base symbol parameters are always
      // written even if the first fails.
      return (m_pipeDevice.setSymbolParameters(productSymbol) & base.setSymbolParameters(productSymbol)) ? true : false;
    }

    public override bool setInstanceParameters(CRevElement productInstance)
    {
      // The base is called here and again below; only the second result is used in the return
      // value.
      base.setInstanceParameters(productInstance);

      // common piping device settings
      m_pipeDevice.allowOffsetChange = false;
      m_pipeDevice.isOndemand = isOndemand;

      bool pipingSuccessful = m_pipeDevice.setInstanceParameters(productInstance);
      // common air terminal settings
      var result = base.setInstanceParameters(productInstance);

      // The family takes 1 or 0 for each air arrow flag.
      productInstance.Parameters.setValue("AirArrow_U", m_upArrow ? 1 : 0);
      productInstance.Parameters.setValue("AirArrow_D", m_downArrow ? 1 : 0);
      productInstance.Parameters.setValue("AirArrow_L", m_leftArrow ? 1 : 0);
      productInstance.Parameters.setValue("AirArrow_R", m_rightArrow ? 1 : 0);
      productInstance.Parameters.setValue("angARR", m_arrowAngle, UnitTypeId.Degrees);

      productInstance.Parameters.setValue(CSharedParamId.Flow, m_flow, UnitTypeId.LitersPerSecond);

      GC.KeepAlive(this);

      return (pipingSuccessful && result) ? true : false;
    }
    public override bool setInstallationParameters(CRevElement productInstance)
    {
      var result = base.setInstallationParameters(productInstance);
      result = result & m_pipeDevice.setInstallationParameters(productInstance);

      GC.KeepAlive(this);
      return result;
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
      // Runs only when the base accepted iData; a null iData is not checked here.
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

    public override void getConnectionProperties(CRevConnector con, CRevProductConnection prCon)
    {
      // The air side uses getConnectionData instead of getConnectionProperties, then the pipe
      // device adds its own connection details to the same prCon.
      base.getConnectionData(prCon);
      pipingElement.getConnectionProperties(con, prCon);

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Temperature difference between supply and exhaust air in Celsius
    /// </summary>
    public double dT_C
    {
      get { return m_dT_C; }
      set { m_dT_C = value; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          if (m_pipeDevice != null)
          {
            // The pipe device is released before base.Dispose; the finally block makes sure the
            // base runs even if this throws.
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
