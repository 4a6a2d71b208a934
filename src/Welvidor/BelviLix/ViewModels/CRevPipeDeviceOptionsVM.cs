using System;
using System.Collections.Generic;
using System.Linq;
using QProductBrowse.Interfaces;
using Welvidor.BelviLix.Interfaces;
using CQpd;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Class for pipe device variables
  /// </summary>
  abstract class CRevPipeDeviceOptionsVM : CRevProductOptionsVM, IRevProductDataControl
  {
    public virtual CRevDeviceCoilVM heatingCoil
    {
      get
      {
        return PropertyValue<CRevDeviceCoilVM>();
      }
      set
      {
        SetPropertyValue<CRevDeviceCoilVM>(value);
      }
    }
    protected CRevProductItemVM m_activeProduct;
    public CRevPipeDeviceOptionsVM(ProductOptions optionType) : base(optionType)
    {
      // The parameterless constructor is used so that the coil's inputs raise coilOptionsChanged.
      heatingCoil = new CRevDeviceCoilVM();
      heatingCoil.coilOptionsChanged += OnheatCoilOptionsChanged;
    }

    /// <summary>
    /// Get variable values for a given product item that is being created
    /// </summary>
    /// <param name="item">Product item being modified</param>
    public override void DoCalculations(Object item)
    {
      // setActiveProduct dereferences the product, so item must be a CRevProductItemVM and not
      // null.
      setActiveProduct(item as CRevProductItemVM);
      heatingCoil.calculatePower();
      // Order matters: power, then flow from requiredPower, then dp from the computed flow.
      heatingCoil.calculateFlow();
      heatingCoil.calculateDp();
    }

    /// <summary>
    /// Used to update item specific data calculations after product has been changed from GUI
    /// </summary>
    /// <param name="dp">new value</param>
    public override void InitValuesAfterProductChange(double dp)
    {
      // Only a manual dp takes the product's value; a calculated dp is left for calculateDp.
      if (heatingCoil.isManualDp)
      {
        heatingCoil.setPressureDropValue(dp);
      }
    }

    public abstract void fetchSystems(Document doc);

    /// <summary>
    /// Set function pointers for different calculations
    /// </summary>
    /// <param name="dpCalc">Pressure drop delegate</param>
    /// <param name="flowCalc">Flow delegate</param>
    /// <param name="powerCalc">Power delegate</param>
    public virtual void setCalculationDelegates(Func<float, float, float, float> powerCalc, Func<float, float, float, float, float> flowCalc, Func<float, bool, float> dpCalc)
    {
      // Without a dp delegate, calculateDp returns early and dp can only be entered by hand, so
      // manual mode is forced.
      if (dpCalc == null)
      {
        heatingCoil.isManualDp = true;
      }
      heatingCoil.powerCalcFunc = powerCalc;
      heatingCoil.flowCalcFunc = flowCalc;
      heatingCoil.dpCalcFunc = dpCalc;
    }

    /// <summary>
    /// Transforms data from CRevProduct to GUI
    /// </summary>
    /// <param name="product">CRevProduct-data</param>
    public abstract bool getProductData(CRevProduct product);

    /// <summary>
    /// Transforms data from GUI to CRevProduct
    /// </summary>
    /// <param name="product">CRevProduct to fill</param>
    public abstract bool setProductData(CRevProduct product);

    /// <summary>
    /// Get product data for a creating a new product from browser
    /// </summary>
    /// <param name="productItem">Browser product item</param>
    public virtual bool getProductData(IProductItem productItem)
    {
      bool rval = false;
      return rval;
    }

    /// <summary>
    /// Update options on page, ie update bound units
    /// </summary>
    public override void Refresh()
    {
      if (heatingCoil != null)
      {
        heatingCoil.refreshUnits();
      }
    }

    /// <summary>
    /// Set currently selected product
    /// </summary>
    /// <param name="prItem"></param>
    protected virtual void setActiveProduct(CRevProductItemVM prItem)
    {
      CRevPipeDevice prd = null;
      IRevProductFamily prodFamily = null;
      IRevHybridPipeDevice hybrd = null;
      m_activeProduct = prItem;
      prodFamily = m_activeProduct.model as IRevProductFamily;
      if (prodFamily != null)
      {
        // For a hybrid device, the heating coil flag comes from its piping element.
        hybrd = prodFamily.sizeData.activeVariant as IRevHybridPipeDevice;
        prd = null;
        if (hybrd != null)
        {
          prd = hybrd.pipingElement;
        }
        else
        {
          prd = prodFamily.sizeData.activeVariant as CRevPipeDevice;
        }

        if (prd != null)
        {
          heatingCoil.isEnabled = prd.hasHeatingCoil;
          // A product without a heating coil marks these options as empty.
          IsEmpty = !heatingCoil.isEnabled;
        }
      }
    }

    /// <summary>
    /// Piping system types of the hydronic return side for the return ids and of the supply side
    /// otherwise, each with its fluid temperature and heat data. Types that already have systems
    /// in the project (systemDict) come first.
    /// </summary>
    protected List<CRevSystemItemVM> fetchSystemTypes(Document doc, systemTypeId systemId, Dictionary<ElementId, List<MEPSystem>> systemDict)
    {
      MEPSystemClassification classification = MEPSystemClassification.SupplyHydronic;
      switch (systemId)
      {
        case systemTypeId.ST_FURNITURE_OWNER_HEATING_BASICAIR_RETURN_SECONDARY:
        case systemTypeId.ST_FURNITURE_OWNER_COOLING_BASICAIR_RETURN_SECONDARY:
        case systemTypeId.ST_HEATING_RETURN:
        case systemTypeId.ST_COOLING_RETURN:
        case systemTypeId.ST_HYDRONICRETURN:
          classification = MEPSystemClassification.ReturnHydronic;
          break;
      }

      List<CRevSystemItemVM> used = new List<CRevSystemItemVM>();
      List<CRevSystemItemVM> unused = new List<CRevSystemItemVM>();
      foreach (Autodesk.Revit.DB.Plumbing.PipingSystemType systemType in Welvidor.RevitAPI.Element.ElementIter.PipingSystemTypes(doc, classification))
      {
        Autodesk.Revit.DB.Plumbing.FluidType fluidType = (Autodesk.Revit.DB.Plumbing.FluidType)doc.GetElement(systemType.FluidType);
        Autodesk.Revit.DB.Plumbing.FluidTemperature temperature = fluidType.GetTemperature(systemType.FluidTemperature);
        double temperature_C = UnitUtils.ConvertFromInternalUnits(temperature.Temperature, UnitTypeId.Celsius);
        CRevSystemItemVM item = new CRevSystemItemVM(systemType.Name, (float)temperature_C, Welvidor.RevitAPI.Element.ElemId.GetValue(systemType.Id));
        item.SpecificHeat_kJ_kgK = (float)Math.Round(CRevUtil.readFluidHeatCapacity_kJ_kgK(fluidType, temperature_C), 3);
        item.FluidDensity_kg_m3 = (float)UnitUtils.ConvertFromInternalUnits(temperature.Density, UnitTypeId.KilogramsPerCubicMeter);
        item.Classification = classification.ToString();
        item.SystemTypeQpd = CRevSystem.systemTypeQpdOfClassification(classification);
        if (systemDict.ContainsKey(systemType.Id))
          used.Add(item);
        else
          unused.Add(item);
      }
      used.AddRange(unused);
      return used;
    }

    /// <summary>
    /// Returns list of supply system types
    /// </summary>
    /// <returns>List of system types</returns>
    protected List<CRevSystemItemVM> fetchSupplySystemTypes(Document doc, bool isCooling, Dictionary<ElementId, List<MEPSystem>> systemDict)
    {
      List<CRevSystemItemVM> systemTypes = null;
      // The heating value is assigned first so that systemId always has a value; cooling replaces
      // it.
      systemTypeId systemId = systemTypeId.ST_FURNITURE_OWNER_HEATING_BASICAIR_SUPPLY_SECONDARY;    //initialize for warning
      if (isCooling)
      {
        systemId = systemTypeId.ST_FURNITURE_OWNER_COOLING_BASICAIR_SUPPLY_SECONDARY;
      }

      systemTypes = fetchSystemTypes(doc, systemId, systemDict);
      return systemTypes;
    }

    /// <summary>
    /// Returns list of return system types
    /// </summary>
    /// <returns>List of system types</returns>
    protected List<CRevSystemItemVM> fetchReturnSystemTypes(Document doc, bool isCooling, Dictionary<ElementId, List<MEPSystem>> systemDict)
    {
      List<CRevSystemItemVM> systemTypes = null;
      systemTypeId systemId = systemTypeId.ST_FURNITURE_OWNER_HEATING_BASICAIR_RETURN_SECONDARY;    //initialize for warning
      if (isCooling)
      {
        systemId = systemTypeId.ST_FURNITURE_OWNER_COOLING_BASICAIR_RETURN_SECONDARY;
      }

      systemTypes = fetchSystemTypes(doc, systemId, systemDict);
      return systemTypes;
    }

    /// <summary>
    /// Callback for coil option changes
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnheatCoilOptionsChanged(object sender, EventArgs e)
    {
      heatingCoil.calculatePower();
      heatingCoil.calculateFlow();
      heatingCoil.calculateDp();
      // Null is passed as the item so the base class runs its own recalculation without changing
      // the active product.
      base.DoCalculations(null);
    }
  }
}
