/*
 * Carries floor-heating circuit data from unmanaged circuit and system structures into a Revit
 * product instance, with the values held in watt, millimetre and litre-per-second fields.
 * setInstallationData must run before setInstanceParameters, because the latter writes those
 * stored fields as instance parameters and joins the instance to the supply and return systems
 * saved by the former. fetchCalculationData reads only the heating power back from an element's
 * parameters.
 */
#nullable disable
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  public partial class CRevFloorHeatManifold : CRevProduct
  {
    private double m_power_W;
    private double m_length_mm;
    private double m_radius_mm;
    private double m_qv_ls;
    private double m_additionalPipeLength_mm;
    private double m_estimatedCircuitLength_mm;
    private unsafe CMrvSystem* m_supplySystem;
    private unsafe CMrvSystem* m_returnSystem;

    public unsafe CRevFloorHeatManifold()
    {
      // The flag stays false if any assignment throws, so the finally block disposes the base
      // object rather than leaving it half-built.
      bool flag = false;
      try
      {
        this.m_supplySystem = (CMrvSystem*) null;
        this.m_returnSystem = (CMrvSystem*) null;
        this.classification.partClassId = CQpd.partClassId.PC_ElecElement;
        this.m_mrvClass = CMrvDeviceType.deviceTypeEnum.DT_Electrical;
        this.m_qpdCategory = CQpd.rfaCategoryId.ELEECT;
        flag = true;
      }
      finally
      {
        if (!flag)
          base.Dispose(true);
      }
    }

    public override bool isGridInstallationAllowed
    {
      // Always false, so grid installation is not allowed for this product.
      [return: MarshalAs(UnmanagedType.U1)] get => false;
    }

    public double power_W
    {
      get => this.m_power_W;
      set => this.m_power_W = value;
    }

    public double length_mm
    {
      get => this.m_length_mm;
      set => this.m_length_mm = value;
    }

    public double radius_mm
    {
      get => this.m_radius_mm;
      set => this.m_radius_mm = value;
    }

    public double qv_ls
    {
      get => this.m_qv_ls;
      set => this.m_qv_ls = value;
    }

    public double additionalPipeLength_mm
    {
      get => this.m_additionalPipeLength_mm;
      set => this.m_additionalPipeLength_mm = value;
    }

    public double estimatedCircuitLength_mm
    {
      get => this.m_estimatedCircuitLength_mm;
      set => this.m_estimatedCircuitLength_mm = value;
    }

    public unsafe CMrvSystem* supplySystem => this.m_supplySystem;

    public unsafe CMrvSystem* returnSystem => this.m_returnSystem;

    public override void fetchCalculationData(CRevProductElement productElement)
    {
      base.fetchCalculationData(productElement);
      double v = 0.0;
      // A missing or unreadable parameter resets power to 0 W instead of keeping whatever
      // tryGetValue2 left in v.
      if (!productElement.Parameters.tryGetValue2(CSharedParamId.FloorheatingHeatingPower, ref v, UnitTypeId.Watts))
        v = 0.0;
      this.power_W = v;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool setSymbolParameters(CRevElement productSymbol)
    {
      bool ret = base.setSymbolParameters(productSymbol);
      return ret;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool setInstallationData(
      CMrvFloorHeatCircuit* circuit,
      CMrvSystemArray* sArray,
      string product)
    {
      // The length is fixed at 2.0 mm whatever the circuit.
      this.m_length_mm = 2.0;
      this.m_power_W = Module1.floorHeatCircuitPower(circuit);
      this.m_qv_ls = Module1.floorHeatCircuitFlowRate(circuit, Module1.floorHeatGlycolUnit());
      // The pipe dimension is halved to a radius, so a dimension of 20 gives a radius of 10.
      this.m_radius_mm = Module1.pipePropDimension(Module1.floorHeatCircuitPipeProp(circuit)) / 2.0;
      // Scaled by 1000 into the millimetre field, so 1.5 becomes 1500.
      this.m_additionalPipeLength_mm = Module1.floorHeatCircuitAdditionalPipeLength(circuit) * 1000.0;
      // Rounded to a whole number, so 12345.6 becomes 12346.
      this.m_estimatedCircuitLength_mm = Math.Round(Module1.floorHeatCircuitRealPipeLength(circuit), 0);
      this.m_familyName = product;
      this.m_productId = product;
      this.m_supplySystem = Module1.systemArraySupplySystem(sArray);
      this.m_returnSystem = Module1.systemArrayReturnSystem(sArray);
      // Keeps this object reachable until the unmanaged calls above have finished.
      GC.KeepAlive(this);
      return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool setInstanceParameters(CRevElement productInstance)
    {
      productInstance.Parameters.setValue("L", this.m_length_mm, UnitTypeId.Millimeters);
      productInstance.Parameters.setValue("MC_R", this.m_radius_mm, UnitTypeId.Millimeters);
      productInstance.Parameters.setValue(CSharedParamId.FloorheatingFlow, this.m_qv_ls, UnitTypeId.LitersPerSecond);
      productInstance.Parameters.setValue(CSharedParamId.FloorheatingHeatingPower, this.m_power_W, UnitTypeId.Watts);
      productInstance.Parameters.setValue("magi_additional_pipe_length", this.m_additionalPipeLength_mm, UnitTypeId.Millimeters);
      productInstance.Parameters.setValue(CSharedParamId.FloorheatingCircuitLength, this.m_estimatedCircuitLength_mm, UnitTypeId.Millimeters);
      bool flag;
      // A system whose piping type is 99 is not joined. If joining the supply system fails, the
      // method returns false without trying the return system, and the parameters written above
      // stay set.
      if (Module1.systemPipingType(this.m_supplySystem) != 99 && productInstance.addToSystem(new CRevSystemData(this.m_supplySystem)) == null)
      {
        GC.KeepAlive(this);
        flag = false;
      }
      else if (Module1.systemPipingType(this.m_returnSystem) != 99 && productInstance.addToSystem(new CRevSystemData(this.m_returnSystem)) == null)
      {
        GC.KeepAlive(this);
        flag = false;
      }
      else
      {
        flag = true;
      }
      return flag;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool isFloorheatLoopFitting(CRevDetailedElement revElem)
    {
      // The bool cast goes through the conversion operator of CRevDetailedElement. Only fittings
      // with partType 5, 7, 13 or 32 count as loop fittings.
      if ((bool) revElem && revElem.isFitting())
      {
        switch (revElem.partType)
        {
          case 5:
          case 7:
          case 13:
          case 32:
            return true;
        }
      }
      return false;
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        // The finally block disposes the base even if releasing managed resources throws.
        try
        {
          this.releaseManagedResources();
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
