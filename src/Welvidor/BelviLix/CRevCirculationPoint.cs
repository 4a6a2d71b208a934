/*
 * Represents a circulation point product that stores a flow value and an optional native pointer
 * to a return system. fetchCalculationData reads the flow from the element, and
 * setInstanceParameters writes it back in liters per second. setInstallationData takes the system
 * pointer from the installation info, but only after the base class has accepted that info.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CQpd;
using Welvidor.RevitCommonUtils;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
  public partial class CRevCirculationPoint : CRevProduct
  {
    /// <summary>
    /// Null from construction until setInstallationData receives a non-null system.
    /// </summary>
    private unsafe CMrvSystem* m_returnSystem;
    private double m_flow;

    public unsafe CRevCirculationPoint()
    {
      bool flag = false;
      try
      {
        this.m_returnSystem = null;
        flag = true;
      }
      finally
      {
        // flag is set only after every assignment succeeds, so an exception during construction
        // disposes the base part before the exception propagates.
        if (!flag)
          base.Dispose(true);
      }
    }

    public double flow
    {
      get
      {
        double mFlow = this.m_flow;
        return mFlow;
      }
      set
      {
        this.m_flow = value;
      }
    }

    public unsafe CMrvSystem* returnSystem
    {
      get
      {
        CMrvSystem* mReturnSystem = this.m_returnSystem;
        return mReturnSystem;
      }
      set
      {
        this.m_returnSystem = value;
      }
    }

    public override void fetchCalculationData(CRevProductElement productElement)
    {
      base.fetchCalculationData(productElement);
      double ta = 0.0;
      // A failed lookup resets ta to 0, so an element without the flow parameter yields a flow of
      // 0.
      if (!productElement.Parameters.tryGetValue2<double>(PredefParamId.RV_FLOW_PARAM_ID, ref ta))
        ta = 0.0;
      this.flow = ta;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool setSymbolParameters(CRevElement productSymbol)
    {
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool setInstanceParameters(CRevElement productInstance)
    {
      productInstance.Parameters.setValue(PredefParamId.RV_FLOW_PARAM_ID, this.m_flow, UnitTypeId.LitersPerSecond);
      GC.KeepAlive((object) this);
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
    {
      if (!base.setInstallationData(iData))
        return false;
      CMrvSystem* mrvSystemPtr = Module1.betf(Module1.beyd(iData));
      // A null system leaves the previously stored returnSystem unchanged rather than clearing it.
      if (mrvSystemPtr != (CMrvSystem*) null)
        this.returnSystem = mrvSystemPtr;
      return true;
    }

    private void releaseNativeData()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      if (A_0)
      {
        try
        {
          this.releaseNativeData();
        }
        finally
        {
          // Placed in finally so the base part is disposed even if the release step throws.
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
