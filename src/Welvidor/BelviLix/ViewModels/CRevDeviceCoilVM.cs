/*
 * Holds one heating coil's inputs: supply and return system choice, room temperature, design
 * heating load, radiator count and required power. It also holds three results: power, flow and
 * pressure drop, each computed by a delegate supplied from outside. The parameterless constructor
 * subscribes the input fields, so edits either raise coilOptionsChanged through onOptionsChanged
 * or recompute requiredPower through onDesignHeatingLoadChanged. calculateFlow reads requiredPower
 * and calculateDp reads calculatedFlow, so calculatePower, calculateFlow and calculateDp must run
 * in that order for current results. isManualDp decides whether pressureDrop comes from the dp
 * delegate or from user and product data. getCoilData and setCoilData copy these values to and
 * from a native coil struct through CoilNative.
 */
using System;
using System.Linq;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Variables for heating coil
  /// </summary>
  class CRevDeviceCoilVM : VMBase
  {
    /// <summary>
    /// on coil options change event
    /// </summary>
    public event EventHandler coilOptionsChanged;

    /// <summary>
    /// True if user has manually updated dp value.
    /// </summary>
    public virtual bool isManualDp
    {
      get
      {
        return PropertyValue<bool>();
      }
      set
      {
        SetPropertyValue<bool>(value);
      }
    }

    /// <summary>
    /// True if coil is enabled (used with hybrid pipe devices)
    /// </summary>
    public virtual bool isEnabled
    {
      get
      {
        return PropertyValue<bool>();
      }
      set
      {
        SetPropertyValue<bool>(value);
      }
    }

    public virtual bool isCooling
    {
      get
      {
        return PropertyValue<bool>();
      }
      set
      {
        SetPropertyValue<bool>(value);
      }
    }

    /// <summary>
    /// Supply system
    /// </summary>
    public virtual CRevSystemTypeVM supplySystem
    {
      get
      {
        return PropertyValue<CRevSystemTypeVM>();
      }
      set
      {
        SetPropertyValue<CRevSystemTypeVM>(value);
      }
    }

    /// <summary>
    /// Return system
    /// </summary>
    public virtual CRevSystemTypeVM returnSystem
    {
      get
      {
        return PropertyValue<CRevSystemTypeVM>();
      }
      set
      {
        SetPropertyValue<CRevSystemTypeVM>(value);
      }
    }

    /// <summary>
    /// Result of the calculated thermal power
    /// </summary>
    public virtual CRevInputFieldWithUnitVM calculatedPower
    {
      get
      {
        return PropertyValue<CRevInputFieldWithUnitVM>();
      }
      set
      {
        SetPropertyValue<CRevInputFieldWithUnitVM>(value);
      }
    }

    /// <summary>
    /// Result of the calculated pressure drop
    /// </summary>
    public virtual CRevInputFieldWithUnitVM pressureDrop
    {
      get
      {
        return PropertyValue<CRevInputFieldWithUnitVM>();
      }
      set
      {
        SetPropertyValue<CRevInputFieldWithUnitVM>(value);
      }
    }

    /// <summary>
    /// Result of the calculated flow
    /// </summary>
    public virtual CRevInputFieldWithUnitVM calculatedFlow
    {
      get
      {
        return PropertyValue<CRevInputFieldWithUnitVM>();
      }
      set
      {
        SetPropertyValue<CRevInputFieldWithUnitVM>(value);
      }
    }

    /// <summary>
    /// The required power
    /// </summary>
    public virtual CRevInputFieldWithUnitVM requiredPower
    {
      get
      {
        return PropertyValue<CRevInputFieldWithUnitVM>();
      }
      set
      {
        SetPropertyValue<CRevInputFieldWithUnitVM>(value);
      }
    }

    public virtual CRevInputFieldWithUnitVM designHeatingLoad
    {
      get
      {
        return PropertyValue<CRevInputFieldWithUnitVM>();
      }
      set
      {
        SetPropertyValue<CRevInputFieldWithUnitVM>(value);
      }
    }

    public virtual InputFieldVM<int> numberOfRadiators
    {
      get
      {
        return PropertyValue<InputFieldVM<int>>();
      }
      set
      {
        SetPropertyValue<InputFieldVM<int>>(value);
      }
    }

    /// <summary>
    /// Given room temperature
    /// </summary>
    public virtual InputFieldVM<int> roomTemperature
    {
      get 
      { 
        return PropertyValue<InputFieldVM<int>>();
      }
      set
      {
        SetPropertyValue<InputFieldVM<int>>(value);
      }
    }

    /// <summary>
    /// Function to calculate pressure drop for current values
    /// </summary>
    private Func<float, bool, float> m_dpCalc;
    public Func<float, bool, float> dpCalcFunc
    {
      get
      {
        return m_dpCalc;
      }
      set
      {
        m_dpCalc = value;
      }
    }

    /// <summary>
    /// Fuction to calculate flow for current values
    /// </summary>
    private Func<float, float, float, float, float> m_flowCalc;
    public Func<float, float, float, float, float> flowCalcFunc
    {
      get
      {
        return m_flowCalc;
      }
      set
      {
        m_flowCalc = value;
      }
    }

    /// <summary>
    /// Function to calculate power for current values
    /// </summary>
    private Func<float, float, float, float> m_powerCalc;
    public Func<float, float, float, float> powerCalcFunc
    {
      get
      {
        return m_powerCalc;
      }
      set
      {
        m_powerCalc = value;
      }
    }

    /// <summary>
    /// Uses the given supply, return and room temperature objects as they are and attaches no
    /// onOptionsChanged handlers to them or to requiredPower and pressureDrop. Of the inputs, only
    /// designHeatingLoad edits recompute requiredPower here; numberOfRadiators starts at 1 but is
    /// not subscribed.
    /// </summary>
    public CRevDeviceCoilVM(CRevSystemTypeVM supplySystemType, CRevSystemTypeVM returnSystemType, InputFieldVM<int> roomTemperature )
    {
      isEnabled = true;
      supplySystem = supplySystemType;
      returnSystem = returnSystemType;
      this.roomTemperature = roomTemperature;

      designHeatingLoad = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.HvacPower, Autodesk.Revit.DB.UnitTypeId.Watts);
      designHeatingLoad.SetValueInternal(1000);
      // With the defaults above, onDesignHeatingLoadChanged gives 1000 / 1 = 1000, which matches
      // the requiredPower default.
      designHeatingLoad.ValueChanged += onDesignHeatingLoadChanged;

      requiredPower = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.HvacPower, Autodesk.Revit.DB.UnitTypeId.Watts);
      requiredPower.SetValueInternal(1000);

      numberOfRadiators = new InputFieldVM<int>(CRevString.localStr(41112, "Invalid format"));
      numberOfRadiators.SetValueInternal(1);

      calculatedPower = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.HvacPower, Autodesk.Revit.DB.UnitTypeId.Watts);
      calculatedFlow = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.Flow, Autodesk.Revit.DB.UnitTypeId.LitersPerSecond);
      pressureDrop = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.PipingPressure, Autodesk.Revit.DB.UnitTypeId.Kilopascals);
    }

    /// <summary>
    /// Builds its own supply and return pickers and room temperature field, with defaults of 21,
    /// 1000 W design load, one radiator and 1000 W required power.
    /// </summary>
    public CRevDeviceCoilVM()
    {
      isEnabled = true;
      supplySystem = new CRevSystemTypeVM(CRevString.localStr(41108, "Supply"));
      supplySystem.CurrentSystemChanged += onOptionsChanged;
      
      returnSystem = new CRevSystemTypeVM(CRevString.localStr(41110, "Return"));
      returnSystem.CurrentSystemChanged += onOptionsChanged;

      roomTemperature = new InputFieldVM<int>(CRevString.localStr(41112, "Invalid format"));
      roomTemperature.SetValueInternal(21);
      // System selection and room temperature edits raise coilOptionsChanged so the owner can
      // recalculate.
      roomTemperature.ValueChanged += onOptionsChanged;

      designHeatingLoad = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.HvacPower, Autodesk.Revit.DB.UnitTypeId.Watts);
      designHeatingLoad.SetValueInternal(1000);
      designHeatingLoad.ValueChanged += onDesignHeatingLoadChanged;

      requiredPower = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.HvacPower, Autodesk.Revit.DB.UnitTypeId.Watts);
      requiredPower.SetValueInternal(1000);
      requiredPower.ValueChanged += onOptionsChanged;

      // Changing the radiator count recomputes requiredPower.
      numberOfRadiators = new InputFieldVM<int>(CRevString.localStr(41112, "Invalid format"));
      numberOfRadiators.SetValueInternal(1);
      numberOfRadiators.ValueChanged += onDesignHeatingLoadChanged;

      calculatedPower = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.HvacPower, Autodesk.Revit.DB.UnitTypeId.Watts);
      calculatedFlow = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.Flow, Autodesk.Revit.DB.UnitTypeId.LitersPerSecond);
      
      pressureDrop = new CRevInputFieldWithUnitVM(CRevString.localStr(41112, "Invalid format"), null, Autodesk.Revit.DB.SpecTypeId.PipingPressure, Autodesk.Revit.DB.UnitTypeId.Kilopascals);
      // pressureDrop edits reach onOptionsChanged, which passes them on only while isManualDp is
      // true.
      pressureDrop.ValueChanged += onOptionsChanged;
    }

    /// <summary>
    /// Calculate pressure drop for current values
    /// </summary>
    public void calculateDp()
    {
      // With no delegate, pressureDrop keeps whatever value it has, for example one set manually.
      if (dpCalcFunc == null)
      {
        return;
      }
      if (string.IsNullOrEmpty(calculatedFlow.ValueString))
      {
        // Empty flow text is treated as no flow, so the drop is zeroed.
        pressureDrop.SetValueInternal(0);
        return;
      }
      // The delegate gets the flow in the field's internal unit plus the cooling flag. A positive
      // result is divided by 1000 before storing, so 12000 becomes 12. A zero or negative result
      // switches to manual mode and leaves pressureDrop as it was.
      float dpValue = dpCalcFunc((float)calculatedFlow.Value, isCooling);
      if (dpValue > 0)
      {
        pressureDrop.SetValueInternal(dpValue / 1000.0);
        isManualDp = false;
      }
      else
      {
        isManualDp = true;
      }
    }

    /// <summary>
    /// Calculate flow for current values
    /// </summary>
    public void calculateFlow()
    {
      if (flowCalcFunc == null)
      {
        return;
      }
      // An empty required power text resets requiredPower to 0 and leaves calculatedFlow
      // unchanged.
      if (string.IsNullOrEmpty(requiredPower.ValueString))
      {
        requiredPower.SetValueInternal(0);
        return;
      }
      // Without both systems there are no temperatures or fluid data, so flow is zeroed.
      if (supplySystem.CurrentSystem == null ||
          returnSystem.CurrentSystem == null)
      {
        calculatedFlow.SetValueInternal(0);
        return;
      }

      // Supply minus return: 70 and 50 give 20. In cooling the supply is the colder side, so this
      // value can be negative.
      float deltaTemp = (float)(supplySystem.CurrentSystem.Temperature_C - returnSystem.CurrentSystem.Temperature_C);
      float density = 0; //1000 kg/m3
      // Density and specific heat are the mean of the supply and return fluids. For example, 998
      // and 988 give 993, and 4.18 and 4.19 kJ/kgK give 4.185, which becomes 4185 J/kgK after
      // scaling.
      density = (float)((supplySystem.CurrentSystem.FluidDensity_kg_m3 + returnSystem.CurrentSystem.FluidDensity_kg_m3) / 2.0);
      float heatCapacity = 0; //4184 J/kgK
      heatCapacity = (float)((supplySystem.CurrentSystem.SpecificHeat_kJ_kgK + returnSystem.CurrentSystem.SpecificHeat_kJ_kgK) / 2.0);
      heatCapacity *= 1000; // kJ -> J
      // Argument order is power, temperature difference, density, specific heat.
      float val = flowCalcFunc((float)requiredPower.Value, deltaTemp, density, heatCapacity);
      calculatedFlow.SetValueInternal(val);
    }

    /// <summary>
    /// Calculate power for current values
    /// </summary>
    public void calculatePower()
    {
      if (powerCalcFunc == null)
      {
        return;
      }
      // An empty room temperature text yields zero power rather than calling the delegate.
      if (string.IsNullOrEmpty(roomTemperature.ValueString))
      {
        calculatedPower.SetValueInternal(0);
        return;
      }
      if (supplySystem.CurrentSystem == null ||
          returnSystem.CurrentSystem == null)
      {
        calculatedPower.SetValueInternal(0);
        return;
      }
      // Argument order is supply temperature, return temperature, room temperature.
      float power = powerCalcFunc(supplySystem.CurrentSystem.Temperature_C,
                                  returnSystem.CurrentSystem.Temperature_C,
                                  (float)roomTemperature.Value);
      calculatedPower.SetValueInternal(power);
    }

    protected void raise_coilOptionsChanged(object value0, System.EventArgs value1)
    {
      // Copying the handler to a local means an unsubscribe between the null check and the call
      // cannot null the invocation.
      EventHandler onCoilOptionsChanged = coilOptionsChanged;
      if (onCoilOptionsChanged != null)
        onCoilOptionsChanged(value0, value1);
    }

    public void setPressureDropValue(double dp)
    {
      // Used when the pressure drop comes from product data or the GUI rather than from
      // calculateDp.
      pressureDrop.SetValueInternal(dp);
    }

    /// <summary>
    /// update display if options changed from code (e.g system type has been removed)
    /// </summary>
    public void onOptionsChanged(object sender, EventArgs e)
    {
      // In automatic mode, a change whose sender is pressureDrop itself is dropped. Only a manual
      // pressure drop therefore triggers recalculation.
      if (isManualDp == false)
      {
        if (object.ReferenceEquals(pressureDrop, sender)==true) return;
      }
      raise_coilOptionsChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Update required power when design heating load or number of radiators have been modified
    /// </summary>
    public void onDesignHeatingLoadChanged(object sender, EventArgs e)
    {
      // Zero or negative inputs give zero required power, which also avoids dividing by a zero
      // radiator count. Otherwise 3000 W over 4 radiators gives 750 W.
      if (this.designHeatingLoad.Value <= 0 || this.numberOfRadiators.Value <= 0)
      {
        this.requiredPower.Value = 0;
        return;
      }
      this.requiredPower.Value = this.designHeatingLoad.Value / this.numberOfRadiators.Value;
    }

    /// <summary>
    /// Save device data to given product
    /// </summary>
    public unsafe bool getCoilData(CMrvDeviceCoil* coil, double defaultPressureDropValue)
    {
      // Writes requiredPower, pressureDrop and calculatedFlow as internal values. When dp is
      // automatic, the written pressure drop is replaced by defaultPressureDropValue.
      CoilNative.setRequiredPower(coil, requiredPower.Value);

      CoilNative.setPressureDrop(coil, pressureDrop.Value);
      if (!isManualDp)
      {
        CoilNative.setPressureDrop(coil, defaultPressureDropValue);
      }
      CoilNative.setFlow(coil, calculatedFlow.Value);

      // A system id is written only when a system is selected; otherwise the struct's id is left
      // as it was. The method returns true in every case.
      if (supplySystem != null)
      {
        if (supplySystem.CurrentSystem != null)
        {
          CoilNative.setSupplySystemTypeId(coil, supplySystem.CurrentSystem.Id);
        }
      }

      if (returnSystem != null)
      {
        if (returnSystem.CurrentSystem != null)
        {
          CoilNative.setReturnSystemTypeId(coil, returnSystem.CurrentSystem.Id);
        }
      }
      return true;
    }

    /// <summary>
    /// Set device data read from a product
    /// </summary>
    /// <param name="coil">Coil data of the product</param>
    public unsafe bool setCoilData(CMrvDeviceCoil* coil)
    {
      // Reads back required power, and the pressure drop only in manual mode; flow is not read.
      // Ids of 0 or below, or ids not found in a list, leave the current selection unchanged.
      // Returns true in every case.
      CRevSystemItemVM rSys = null, sSys = null; 

      requiredPower.Value = CoilNative.getRequiredPower(coil);
      if (isManualDp)
      {
        setPressureDropValue(CoilNative.getPressureDrop(coil));
      }
      
      if (supplySystem != null)
      {
        if (CoilNative.getSupplySystemTypeId(coil) > 0)
        {
          sSys = supplySystem.FindSystemType(CoilNative.getSupplySystemTypeId(coil));
          if (sSys != null)
          {
            // Moving the list's current item changes the selected system, which the system pickers
            // use for CurrentSystem.
            supplySystem.SystemTypeList.MoveCurrentTo(sSys);
          }
        }
      }

      if (returnSystem != null)
      {
        if (CoilNative.getReturnSystemTypeId(coil) > 0)
        {
          rSys = returnSystem.FindSystemType(CoilNative.getReturnSystemTypeId(coil));
          if (rSys != null)
          {
            returnSystem.SystemTypeList.MoveCurrentTo(rSys);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Refresh all unit bound values when unit has been updated
    /// </summary>
    public void refreshUnits()
    {
      // roomTemperature and numberOfRadiators are plain int fields with no unit, so they are not
      // refreshed.
      calculatedPower.refreshUnits();
      pressureDrop.refreshUnits();
      calculatedFlow.refreshUnits();
      designHeatingLoad.refreshUnits();
      requiredPower.refreshUnits();
    }
  }
}
