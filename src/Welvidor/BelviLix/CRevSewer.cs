/*
 * Holds the data of a sewer product: nominal diameter, installation height, sewer flow, discharge
 * unit value, appliance type, continuous-flow flag and an optional native sanitary system pointer.
 * fetchCalculationData fills these from a Revit element, preferring the flow on the first outgoing
 * connector of system classification 16 and falling back to the Flow_Sewer parameter.
 * setInstanceParameters writes them back and skips three fixture parameters for part class 353. It
 * then adds the piping end connectors to the sanitary system unless Module1.bblb returns 99 for
 * it. isGridInstallationAllowed returns false for this class.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CQpd;
using Ionic.Zlib;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
  public partial class CRevSewer : CRevProduct
  {
    private double m_dn_mm;
    public double m_installationHeight_mm;
    private double m_sewerflow_ls;
    private double m_dischargeUnit_ls;
    private unsafe CMrvSystem* m_sanitarySystem;
    private int m_applianceTypeId;
    private bool m_continuousFlow;

    public unsafe CRevSewer()
    {
      // constructed is set only after all fields are initialized, so a throw here disposes the
      // base part before the exception propagates.
      bool constructed = false;
      try
      {
        this.m_sanitarySystem = null;
        this.m_sewerflow_ls = 0.0;
        this.m_dischargeUnit_ls = 0.0;
        this.m_applianceTypeId = 0;
        this.m_continuousFlow = false;
        constructed = true;
      }
      finally
      {
        if (!constructed)
          base.Dispose(true);
      }
    }

    public override bool isGridInstallationAllowed
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return false;
      }
    }

    public double installationHeight_mm
    {
      get
      {
        double mInstallationHeightMm = this.m_installationHeight_mm;
        return mInstallationHeightMm;
      }
      set
      {
        this.m_installationHeight_mm = value;
      }
    }

    public unsafe CMrvSystem* sanitarySystem
    {
      get
      {
        CMrvSystem* mSanitarySystem = this.m_sanitarySystem;
        return mSanitarySystem;
      }
      set
      {
        this.m_sanitarySystem = value;
      }
    }

    public double sewerflow_ls
    {
      get
      {
        double mSewerflowLs = this.m_sewerflow_ls;
        return mSewerflowLs;
      }
      set
      {
        this.m_sewerflow_ls = value;
      }
    }

    public double dischargeUnit_ls
    {
      get
      {
        double mDischargeUnitLs = this.m_dischargeUnit_ls;
        return mDischargeUnitLs;
      }
      set
      {
        this.m_dischargeUnit_ls = value;
      }
    }

    public int applianceTypeId
    {
      get
      {
        int mApplianceTypeId = this.m_applianceTypeId;
        return mApplianceTypeId;
      }
      set
      {
        this.m_applianceTypeId = value;
      }
    }

    public bool isContinuousFlow
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return this.m_continuousFlow;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        this.m_continuousFlow = value;
      }
    }

    public double dn_mm
    {
      get
      {
        double dnMm = this.m_dn_mm;
        return dnMm;
      }
      set
      {
        this.m_dn_mm = value;
      }
    }

    public override void fetchCalculationData(CRevProductElement productElement)
    {
      double sewerFlow = 0.0;
      CRevConnectorSet outletConnectors = (CRevConnectorSet) null;
      base.fetchCalculationData(productElement);
      double outletFlow = 0.0;
      // Connector flow is in Revit internal units and is converted to liters per second. Only the
      // first outgoing connector is read.
      CRevConnectorSet connectorSet = productElement.endConnectors.connectorsBySystemClassification(16);
      if (connectorSet != null)
      {
        outletConnectors = connectorSet.connectorsByFlowDirection(FlowDirectionType.Out);
        if (outletConnectors != null && outletConnectors.size > 0)
          outletFlow = UnitUtils.ConvertFromInternalUnits(outletConnectors[0].Flow, UnitTypeId.LitersPerSecond);
      }
      // A zero connector flow, or no matching connector, falls back to Flow_Sewer, with 0 when
      // that parameter is missing. For example, a connector reporting 2.0 l/s gives 2.0 even if
      // Flow_Sewer holds 1.5.
      if (outletFlow == 0.0)
      {
        if (!productElement.Parameters.tryGetValue2("Flow_Sewer", ref sewerFlow, UnitTypeId.LitersPerSecond))
          sewerFlow = 0.0;
      }
      else
        sewerFlow = outletFlow;
      this.sewerflow_ls = sewerFlow;
      double dischargeUnit = 0.0;
      // Missing parameters fall back to 0, so values from an earlier fetch are not kept.
      if (!productElement.Parameters.tryGetValue2<double>(PredefParamId.RV_SPECIAL_LOAD_UNIT_PARAM_ID, ref dischargeUnit))
        dischargeUnit = 0.0;
      this.dischargeUnit_ls = dischargeUnit;
      int applianceType = 0;
      if (!productElement.Parameters.tryGetValue2<int>(PredefParamId.RVT_RBS_FIXTURE_APPLIANCE_TYPE_ENUM, ref applianceType))
        applianceType = 0;
      this.applianceTypeId = applianceType;
      int continuousDischarge = 0;
      if (!productElement.Parameters.tryGetValue2<int>(PredefParamId.RVT_RBS_FIXRURE_CONTINUOUS_DISCHARGE_PARAM_ID, ref continuousDischarge))
        continuousDischarge = 0;
      // Any positive stored value counts as continuous flow. A value of 0, a negative value or a
      // missing parameter gives false.
      this.isContinuousFlow = continuousDischarge > 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool setInstanceParameters(CRevElement productInstance)
    {
      base.setInstanceParameters(productInstance);
      // Elevation and Flow_Sewer are written for every sewer, including part class 353, which
      // skips only the three fixture parameters below.
      productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, this.m_offset_mm, UnitTypeId.Millimeters);
      productInstance.Parameters.setValue("Flow_Sewer", this.m_sewerflow_ls, UnitTypeId.LitersPerSecond);
      if (this.classification.partClassId != (partClassId) 353)
      {
        productInstance.Parameters.setValue<double>(PredefParamId.RV_SPECIAL_LOAD_UNIT_PARAM_ID, this.m_dischargeUnit_ls);
        productInstance.Parameters.setValue<int>(PredefParamId.RVT_RBS_FIXTURE_APPLIANCE_TYPE_ENUM, this.m_applianceTypeId);
        productInstance.Parameters.setValue<int>(PredefParamId.RVT_RBS_FIXRURE_CONTINUOUS_DISCHARGE_PARAM_ID, this.m_continuousFlow ? 1 : 0);
      }
      if (this.m_sanitarySystem != (CMrvSystem*) null)
      {
        // A null system, or one for which Module1.bblb returns 99, adds no connectors. Otherwise
        // the method returns false at the first connector that addToSystem rejects, which skips
        // the remaining connectors and setInsulationCode.
        if ((int) Module1.bblb(this.m_sanitarySystem) != 99)
        {
          foreach (CRevConnector connector in productInstance.endConnectors.connectorsByDomain(Domain.DomainPiping))
          {
            if (productInstance.addToSystem(connector, new CRevSystemData(this.m_sanitarySystem)) == null)
            {
              GC.KeepAlive((object) this);
              return false;
            }
          }
        }
      }
      this.setInsulationCode(productInstance);
      return true;
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      if (A_0)
      {
        try
        {
          // In finally so base disposal runs even if bfzh throws.
          this.bfzh();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
