/*
 * Holds the data of a piping component that is placed in pipes or on fittings: its size,
 * zone-valve pressure range, dry-valve accelerator settings, and measuring and supply flags.
 * fetchReplacementData reads the size lock, the measuring-valve flag, dry-valve data and, for
 * class 304, the differential or outlet pressure back from an existing element. It keeps a
 * pressure only when fetchZoneValveData succeeds and the zone valve type matches.
 * setInstanceParameters writes these values out again, gated by part class ids, and
 * setInstallationData stores the offset for the same classes that get an elevation there.
 * targetElementFilter chooses which elements the component can be placed on, and initInstanceData
 * derives the inline and end-of-duct flags from the piping connector count.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CQpd;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
  public partial class CRevPipeComponent : CRevComponent
  {
    /// <summary>
    /// Pressure limits for automatic and constant zone valves, in kilopascals. fetchReplacementData
    /// compares an element's outlet pressure against the constant minimum and maximum before
    /// keeping it.
    /// </summary>
    private double m_autoZoneValveMinPressure_kpa;
    private double m_autoZoneValveMaxPressure_kpa;
    private double m_constZoneValveMinPressure_kpa;
    private double m_constZoneValveMaxPressure_kpa;
    private double m_constZoneValveDefaultPressure_kpa;
    /// <summary>
    /// Outlet pressure of a constant zone valve in kilopascals. A value of 0 means unset, and
    /// setInstanceParameters writes it only when it is above 0.0001.
    /// </summary>
    private double m_constantValveOutletPressure;
    private CRevZoneValveType m_zoneValveType;
    private double m_openingPressureRatio;
    private bool m_hasAccelarator;
    private double m_acceleratorDelay;
    private double m_accActivPressureDrop_kPa;
    private bool m_isDryValve;
    private float m_pipeComponentSize;
    private bool m_isMeasuringValve;
    /// <summary>
    /// Differential pressure in kilopascals for class 304 components. During replacement it is kept
    /// only for automatic zone valves.
    /// </summary>
    private float m_differentialPressure;
    private bool m_isSupplyValve;
    public CRevPipeComponent()
    {
      // New components start as inline with no zone valve type, and initInstanceData later
      // recomputes isInline for non-isMC instances. The constructed flag makes a throw during
      // these assignments dispose the base part before the exception propagates.
      bool constructed = false;
      try
      {
        this.isInline = true;
        this.zoneValveType = CRevZoneValveType.None;
        constructed = true;
      }
      finally
      {
        if (!constructed)
          base.Dispose(true);
      }
    }

    private void releaseManaged()
    {
    }

    public float pipeComponentSize
    {
      get
      {
        float pipeComponentSize = this.m_pipeComponentSize;
        return pipeComponentSize;
      }
      set
      {
        this.m_pipeComponentSize = value;
      }
    }

    public bool isMeasuringValve
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool flag = this.m_isMeasuringValve;
        return flag;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        this.m_isMeasuringValve = value;
      }
    }

    public bool isSupplyValve
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool flag = this.m_isSupplyValve;
        return flag;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        this.m_isSupplyValve = value;
      }
    }

    public float differentialPressure
    {
      get
      {
        float pressure = this.m_differentialPressure;
        return pressure;
      }
      set
      {
        this.m_differentialPressure = value;
      }
    }

    public override bool isAngledComponent
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool isAngledComponent = this.m_isAngledComponent;
        return isAngledComponent;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        this.m_isAngledComponent = value;
      }
    }

    public override DimensionData connectorSize
    {
      get
      {
        DimensionData dimensionData = new DimensionData((double) this.m_pipeComponentSize);
        return dimensionData;
      }
    }

    public override bool isDimensionDrivenComponent
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        // True for ten part class ids: 303, 304, 305, 306, 307, 320, 352, 1300, 1302 and 1303.
        bool flag = this.classification.partClassId == (partClassId) 304 || this.classification.partClassId == (partClassId) 305 || this.classification.partClassId == (partClassId) 303 || (this.classification.partClassId == (partClassId) 1302 || this.classification.partClassId == (partClassId) 306) || (this.classification.partClassId == (partClassId) 307 || this.classification.partClassId == (partClassId) 320 || (this.classification.partClassId == (partClassId) 1303 || this.classification.partClassId == (partClassId) 1300)) || this.classification.partClassId == (partClassId) 352;
        GC.KeepAlive((object) this);
        return flag;
      }
    }

    public override bool componentInstallation
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        // Class 318 never uses component installation. Any other class uses it when it is inline
        // or angled, so a component of another class that is neither returns false.
        return this.classification.partClassId != (partClassId) 318 && (this.isInline || this.isAngledComponent);
      }
    }

    public override bool angledComponentInstallation
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool isAngledComponent = this.isAngledComponent;
        return isAngledComponent;
      }
    }

    public double autoZoneValveMinPressure_kpa
    {
      get
      {
        double num = this.m_autoZoneValveMinPressure_kpa;
        return num;
      }
      set
      {
        this.m_autoZoneValveMinPressure_kpa = value;
      }
    }

    public double autoZoneValveMaxPressure_kpa
    {
      get
      {
        double num = this.m_autoZoneValveMaxPressure_kpa;
        return num;
      }
      set
      {
        this.m_autoZoneValveMaxPressure_kpa = value;
      }
    }

    public double constZoneValveMinPressure_kpa
    {
      get
      {
        double num = this.m_constZoneValveMinPressure_kpa;
        return num;
      }
      set
      {
        this.m_constZoneValveMinPressure_kpa = value;
      }
    }

    public double constZoneValveMaxPressure_kpa
    {
      get
      {
        double num = this.m_constZoneValveMaxPressure_kpa;
        return num;
      }
      set
      {
        this.m_constZoneValveMaxPressure_kpa = value;
      }
    }

    public double constZoneValveDefaultPressure_kpa
    {
      get
      {
        double num = this.m_constZoneValveDefaultPressure_kpa;
        return num;
      }
      set
      {
        this.m_constZoneValveDefaultPressure_kpa = value;
      }
    }

    public double constantValveOutletPressure
    {
      get
      {
        double num = this.m_constantValveOutletPressure;
        return num;
      }
      set
      {
        this.m_constantValveOutletPressure = value;
      }
    }

    public CRevZoneValveType zoneValveType
    {
      get
      {
        CRevZoneValveType revZoneValveType = this.m_zoneValveType;
        return revZoneValveType;
      }
      set
      {
        this.m_zoneValveType = value;
      }
    }

    public double openingPressureRatio
    {
      get
      {
        double num = this.m_openingPressureRatio;
        return num;
      }
      set
      {
        this.m_openingPressureRatio = value;
      }
    }

    public bool hasAccelarator
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool flag = this.m_hasAccelarator;
        return flag;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        this.m_hasAccelarator = value;
      }
    }

    public double acceleratorDelay
    {
      get
      {
        double num = this.m_acceleratorDelay;
        return num;
      }
      set
      {
        this.m_acceleratorDelay = value;
      }
    }

    public double AccActivPressureDrop_kPa
    {
      get
      {
        double num = this.m_accActivPressureDrop_kPa;
        return num;
      }
      set
      {
        this.m_accActivPressureDrop_kPa = value;
      }
    }

    public bool isDryValve
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        bool flag = this.m_isDryValve;
        return flag;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        this.m_isDryValve = value;
      }
    }

    public override void activatePredefinedInstallationProperties(
      List<MCREVAPIProductPropertiesItem> properties)
    {
      MCREVAPIProductPropertiesItem productPropertiesItem = (MCREVAPIProductPropertiesItem) null;
      using (List<MCREVAPIProductPropertiesItem>.Enumerator enumerator = properties.GetEnumerator())
      {
        while (enumerator.MoveNext())
          productPropertiesItem = enumerator.Current;
      }
      GC.KeepAlive((object) this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool setInstanceParameters(CRevElement productInstance)
    {
      base.setInstanceParameters(productInstance);
      // The size lock is stored as an integer 1 or 0. fetchReplacementData reads it back and
      // treats any nonzero value as locked.
      productInstance.Parameters.setValue<int>(PredefParamId.RVT_CP_INT_HVAC_SIZE_LOCKED_PARAM_ID, this.sizeLock ? 1 : 0);
      // For classes 303, 304, 305, 306 and 1300, the elevation is written only when no piping end
      // connector is connected. A component with any connected piping connector therefore keeps
      // its current elevation value.
      if (this.classification.partClassId == (partClassId) 306 || this.classification.partClassId == (partClassId) 305 || (this.classification.partClassId == (partClassId) 303 || this.classification.partClassId == (partClassId) 304) || this.classification.partClassId == (partClassId) 1300)
      {
        CRevConnectorSet connectorSet = productInstance.endConnectors.connectorsByDomain(Domain.DomainPiping).connectorsByConnectionState(CRevConnectionState.Connected);
        if (connectorSet.size == 0)
          productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, this.m_offset_mm, UnitTypeId.Millimeters);
      }
      // Classes 318 and 422 always get m_offset_mm as elevation, and class 319 gets it only when
      // it is not inline. setInstallationData stores the offset for these classes and for the ones
      // above.
      if (this.classification.partClassId == (partClassId) 318 || this.classification.partClassId == (partClassId) 422)
        productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, this.m_offset_mm, UnitTypeId.Millimeters);
      if (this.classification.partClassId == (partClassId) 319 && !this.isInline)
        productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, this.m_offset_mm, UnitTypeId.Millimeters);
      if (this.classification.partClassId == (partClassId) 305 || this.classification.partClassId == (partClassId) 306 || (this.classification.partClassId == (partClassId) 307 || this.classification.partClassId == (partClassId) 304))
      {
        // Dry-valve parameters apply only to class 306 with isDryValve set. The accelerator
        // pressure drop is converted from kilopascals, while the ratio and delay are written
        // without a unit. The measuring-valve flag below is written as 1 or 0 for classes 304 to
        // 307.
        if (this.classification.partClassId == (partClassId) 306 && this.isDryValve)
        {
          productInstance.Parameters.setValue<double>(PredefParamId.RV_PIPEFITTING_DV_OPENRATIO_PARAM_ID, this.openingPressureRatio);
          productInstance.Parameters.setValue<int>(PredefParamId.RV_PIPEFITTING_BOOL_DV_ACCELARATOR_EXISTS_PARAM_ID, this.hasAccelarator ? 1 : 0);
          productInstance.Parameters.setValue<double>(PredefParamId.RV_PIPEFITTING_DV_ACCELARATORDELAY_PARAM_ID, this.acceleratorDelay);
          productInstance.Parameters.setValue(PredefParamId.RV_PIPEFITTING_DV_ACCELPRESSUREDROP_PARAM_ID, this.AccActivPressureDrop_kPa, UnitTypeId.Kilopascals);
        }
        productInstance.Parameters.setValue<int>(PredefParamId.HVACECC_BOOL_IS_MEASURING_VALVE_PARAM_ID, this.isMeasuringValve ? 1 : 0);
      }
      if (this.classification.partClassId == (partClassId) 304)
      {
        // Values at or below 0.0001 kPa count as unset, so a zero pressure is never written over
        // the element's value. The outlet pressure is also written only when its shared parameter
        // exists on the instance.
        if ((double) this.differentialPressure > 0.0001)
          productInstance.Parameters.setValue(PredefParamId.RV_DIFPRESSURE_PRESSURE_PARAM_ID, (double) this.differentialPressure, UnitTypeId.Kilopascals);
        if (this.constantValveOutletPressure > 0.0001 && productInstance.Parameters.paramExists(PredefParamId.RV_CONST_ZONE_VALVE_OUTLET_PRESSURE_SHARED_PARAM_ID))
          productInstance.Parameters.setValue(PredefParamId.RV_CONST_ZONE_VALVE_OUTLET_PRESSURE_SHARED_PARAM_ID, this.constantValveOutletPressure, UnitTypeId.Kilopascals);
      }
      // Runs after every class-specific value has been written. The method returns true regardless
      // of what the base call returned.
      this.setInstallationParameters(productInstance);
      bool flag = true;
      return flag;
    }

    public override void fetchCalculationData(CRevProductElement productElement)
    {
      base.fetchCalculationData(productElement);
      // Without a placed instance, familyName keeps its previous value. Dry-valve data is then
      // fetched for every part class.
      if (productElement.hasInstance())
        this.familyName = productElement.famInstance.Symbol.Family.Name;
      this.fetchDryValveData(productElement);
    }

    public override CRevResultMessage fetchReplacementData(CRevProductElement elem)
    {
      CRevResultMessage revResultMessage = base.fetchReplacementData(elem);
      // A base error is returned at once, leaving the size lock and valve fields as they were.
      if (revResultMessage.isError)
      {
        GC.KeepAlive((object) this);
        return revResultMessage;
      }
      int sizeLocked = 0;
      // If the parameter is missing, sizeLocked stays 0, which reads as unlocked.
      elem.Parameters.tryGetValue<int>(PredefParamId.RVT_CP_INT_HVAC_SIZE_LOCKED_PARAM_ID, ref sizeLocked);
      this.sizeLock = sizeLocked != 0;
      // For classes 304 to 307, the measuring flag is read (a missing parameter means false) and
      // dry-valve data is refreshed. Only class 306 can become a dry valve.
      if (this.classification.partClassId == (partClassId) 305 || this.classification.partClassId == (partClassId) 306 || (this.classification.partClassId == (partClassId) 307 || this.classification.partClassId == (partClassId) 304))
      {
        int measuringValve = 0;
        elem.Parameters.tryGetValue<int>(PredefParamId.HVACECC_BOOL_IS_MEASURING_VALVE_PARAM_ID, ref measuringValve);
        this.isMeasuringValve = measuringValve != 0;
        this.fetchDryValveDataForReplacement(elem);
      }
      if (this.classification.partClassId == (partClassId) 304)
      {
        double diffPressure = 0.0;
        elem.Parameters.tryGetValue(PredefParamId.RV_DIFPRESSURE_PRESSURE_PARAM_ID, ref diffPressure, UnitTypeId.Kilopascals);
        // Both stored pressures are reset to 0 before the checks. A value survives only when
        // fetchZoneValveData succeeds and the valve type matches.
        this.differentialPressure = 0.0f;
        double outletPressure = 0.0;
        double readOutletPressure = 0.0;
        if (elem.Parameters.tryGetValue(PredefParamId.RV_CONST_ZONE_VALVE_OUTLET_PRESSURE_SHARED_PARAM_ID, ref readOutletPressure, UnitTypeId.Kilopascals))
          outletPressure = readOutletPressure;
        this.constantValveOutletPressure = 0.0;
        // fetchZoneValveData is consulted only when either pressure exceeds 0.0001. Example: with
        // diffPressure 25 and an automatic zone valve, differentialPressure becomes 25. With
        // outletPressure 250 on a constant valve whose range is 100 to 400,
        // constantValveOutletPressure becomes 250, while an outlet pressure of 500 would leave it
        // at 0.
        if (diffPressure > 0.0001 || outletPressure > 0.0001)
        {
          if (this.fetchZoneValveData())
          {
            if (this.zoneValveType == CRevZoneValveType.Automatic)
              this.differentialPressure = (float) diffPressure;
            if (this.zoneValveType == CRevZoneValveType.Constant && this.constZoneValveMinPressure_kpa <= outletPressure && this.constZoneValveMaxPressure_kpa >= outletPressure)
              this.constantValveOutletPressure = outletPressure;
          }
        }
      }
      return revResultMessage;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
    {
      if (!base.setInstallationData(iData))
        return false;
      // These are the same part classes, with the same inline test for 319, as the elevation
      // branches of setInstanceParameters. Every other class keeps its previous offset.
      if (this.classification.partClassId == (partClassId) 318 || this.classification.partClassId == (partClassId) 422)
        this.offset = Module1.beyc(Module1.beyb(iData));
      if (this.classification.partClassId == (partClassId) 306 || this.classification.partClassId == (partClassId) 305 || (this.classification.partClassId == (partClassId) 303 || this.classification.partClassId == (partClassId) 304) || this.classification.partClassId == (partClassId) 1300)
        this.offset = Module1.beyc(Module1.beyb(iData));
      if (this.classification.partClassId == (partClassId) 319 && !this.isInline)
        this.offset = Module1.beyc(Module1.beyb(iData));
      GC.KeepAlive((object) this);
      return true;
    }

    public override CRevElementFilter targetElementFilter()
    {
      CRevElementFilter element1 = (CRevElementFilter) null;
      CRevCategoryFilterRule categoryFilterRule = (CRevCategoryFilterRule) null;
      CRevElementFilter crevElementFilter;
      // A non-angled component targets pipe curves only. An angled one targets pipe fittings
      // through one filter that combines three rules: a fitting-type rule for PartType 5, an angle
      // rule built from 90.0, 0.0 and AngleToleranceDirection.Negative, and a pipe-fitting
      // category rule.
      if (!this.isAngledComponent)
      {
        element1 = new CRevElementFilter();
        CRevCategoryFilterRule element2 = new CRevCategoryFilterRule();
        element2.addCondition(BuiltInCategory.OST_PipeCurves);
        element1.addRule((CRevElementFilterRuleBase) element2);
        GC.KeepAlive((object) this);
        crevElementFilter = element1;
      }
      else
      {
        categoryFilterRule = new CRevCategoryFilterRule();
        categoryFilterRule.clearConditions();
        categoryFilterRule.addCondition(BuiltInCategory.OST_PipeFitting);
        element1 = new CRevElementFilter();
        element1.addRule((CRevElementFilterRuleBase) new CRevFittingTypeFilterRule((PartType) 5));
        CRevFittingAngleFilterRule element2 = new CRevFittingAngleFilterRule();
        element2.addCondition(90.0, 0.0, AngleToleranceDirection.Negative);
        element1.addRule((CRevElementFilterRuleBase) element2);
        element1.addRule((CRevElementFilterRuleBase) categoryFilterRule);
        GC.KeepAlive((object) this);
        crevElementFilter = element1;
      }
      return crevElementFilter;
    }

    public override void initInstanceData(CRevElement instanceElement)
    {
      // isMC components keep whatever inline, angled and end-of-duct values they already have.
      if (this.isMC)
        return;
      CRevConnectorSet connectorSet = instanceElement.endConnectors.connectorsByDomain(Domain.DomainPiping);
      // One piping connector makes the component not inline and allows end-of-duct placement. Any
      // other count, including zero, takes inline from connectorsInline and forbids end-of-duct
      // placement. Angled is cleared in both cases.
      if (connectorSet.size == 1)
      {
        this.isInline = false;
        this.isAngledComponent = false;
        this.m_isEndOfDuctAllowed = true;
      }
      else
      {
        this.isInline = connectorSet.connectorsInline();
        this.isAngledComponent = false;
        this.m_isEndOfDuctAllowed = false;
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private unsafe bool fetchDryValveDataForReplacement(CRevProductElement prodElem)
    {
      // isDryValve is cleared first, so a component that fails any check reads as not dry. The &&
      // chain calls checkIfDryValve only for class 306, and calls fetchDryValveData only when that
      // check passes.
      this.isDryValve = false;
      return this.classification.partClassId == (partClassId) 306 && checkIfDryValve(this.sourceProject, this.classification.partClassId, this.productFamilyId) && this.fetchDryValveData(prodElem);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      if (A_0)
      {
        try
        {
          this.releaseManaged();
        }
        finally
        {
          // In finally so base disposal runs even if releaseManaged throws.
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
