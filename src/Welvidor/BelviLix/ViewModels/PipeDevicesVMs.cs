/*
 * Holds the options view models for pipe devices: a multi-coil device with heating and cooling
 * coils, a radiator with one heating coil and a connection size, and a water radiator whose supply
 * list comes from a different system-type query. Each class fills its coils' supply and return
 * system lists from a Revit document and keeps the current choices where it can. getProductData
 * writes coil values into the native product structure, and setProductData loads them back into
 * the view model. The multi-coil model also recalculates cooling flow and pressure drop whenever
 * the cooling coil's options change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Element;
using systemTypeId = global::CQpd.systemTypeId;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Adds a cooling coil alongside the base class's heating coil and enables it from the active
    /// product's variant.
    /// </summary>
    [DefaultMember("Item")]
    internal class CRevMultiCoilPipeDeviceOptionsVM : CRevPipeDeviceOptionsVM
    {
        public CRevMultiCoilPipeDeviceOptionsVM() : base(ProductOptions.MultiCoil)
        {
            coolingCoil = new CRevDeviceCoilVM();
            coolingCoil.isCooling = true;

            heatingExpanded = false;
            coolingExpanded = false;

            // The handler is attached only to the coil created here, so a coil assigned later
            // through the setter gets no handler.
            coolingCoil.coilOptionsChanged += OnCoolCoilOptionsChanged;
        }


        public virtual CRevDeviceCoilVM coolingCoil
        {
            get
            {
                var val = PropertyValue<CRevDeviceCoilVM>("coolingCoil");
                return val;
            }
            set
            {
                SetPropertyValue<CRevDeviceCoilVM>("coolingCoil", value);
            }
        }

        public virtual bool heatingExpanded
        {
            get
            {
                var val = PropertyValue<bool>("heatingExpanded");
                return val;
            }
            set
            {
                SetPropertyValue<bool>("heatingExpanded", value);
            }
        }
        public virtual bool coolingExpanded
        {
            get
            {
                var val = PropertyValue<bool>("coolingExpanded");
                return val;
            }
            set
            {
                SetPropertyValue<bool>("coolingExpanded", value);
            }
        }

        public override void DoCalculations(object item)
        {
            // Order matters: the base calculation runs, then the active product is set, then
            // cooling flow is computed before pressure drop, and the base runs again with the
            // updated cooling values.
            base.DoCalculations(item);
            setActiveProduct(item as CRevProductItemVM);

            coolingCoil.calculateFlow();
            coolingCoil.calculateDp();

            base.DoCalculations(item);
        }

        public override void setCalculationDelegates(Func<float, float, float, float> powerCalc, Func<float, float, float, float, float> flowCalc, Func<float, bool, float> dpCalc)
        {
            base.setCalculationDelegates(powerCalc, flowCalc, dpCalc);

            // A missing pressure-drop delegate switches the cooling coil to manual entry, and the
            // delegates are still passed on, including the null one.
            if (dpCalc == null)
            {
                coolingCoil.isManualDp = true;
            }

            coolingCoil.powerCalcFunc = powerCalc;
            coolingCoil.flowCalcFunc = flowCalc;
            coolingCoil.dpCalcFunc = dpCalc;
        }
        public override void Refresh()
        {
            base.Refresh();

            // The null check lets Refresh run before coolingCoil is assigned.
            if (coolingCoil != null)
            {
                coolingCoil.refreshUnits();
            }
        }
        public override void InitValuesAfterProductChange(double dp)
        {
            // Only coils in manual mode take the supplied dp, so calculated coils keep their own
            // values.
            if (heatingCoil.isManualDp)
            {
                this.heatingCoil.setPressureDropValue(dp);
            }
            if (coolingCoil.isManualDp)
            {
                this.coolingCoil.setPressureDropValue(dp);
            }

        }

        protected override void setActiveProduct(CRevProductItemVM prItem)
        {
            base.setActiveProduct(prItem);

            // m_activeProduct is set by base.setActiveProduct just above, so this call must come
            // after it.
            var family = m_activeProduct.model as IRevProductFamily;
            if (family != null)
            {
                // A hybrid device supplies the data through its piping element; otherwise the
                // variant itself is tried as a CRevPipeDevice. If neither works, the cooling
                // coil's enabled state stays as it was.
                var hybridFanCoil = family.sizeData.activeVariant as IRevHybridPipeDevice;
                CRevPipeDevice fanControlData = null;
                if (hybridFanCoil != null)
                {
                    fanControlData = hybridFanCoil.pipingElement;
                }
                else
                {
                    fanControlData = family.sizeData.activeVariant as CRevPipeDevice;
                }

                if (fanControlData != null)
                {                    
                    coolingCoil.isEnabled = fanControlData.hasCoolingCoil;                    
                }
            }

            // The options are empty only when neither coil is enabled.
            IsEmpty = !heatingCoil.isEnabled && !coolingCoil.isEnabled;
        }

        /// <summary>
        /// Fills the supply and return lists of both coils, keeping each current choice when the
        /// new list holds an equal item.
        /// </summary>
        public override void fetchSystems(Document doc)
        {
            // The system mapping is queried once and reused for all four lists; the heating lists
            // are fetched with the flag false and the cooling lists with true.
            Dictionary<ElementId, List<MEPSystem>> systemTypeMap = ElementIter.MEPSystemsOfSystemTypeMapping(doc, ViewDiscipline.Plumbing);
            fillCoilSystems(heatingCoil, fetchSupplySystemTypes(doc, false, systemTypeMap), fetchReturnSystemTypes(doc, false, systemTypeMap));
            fillCoilSystems(coolingCoil, fetchSupplySystemTypes(doc, true, systemTypeMap), fetchReturnSystemTypes(doc, true, systemTypeMap));
        }

        private static void fillCoilSystems(CRevDeviceCoilVM coil, List<CRevSystemItemVM> supply, List<CRevSystemItemVM> @return)
        {
            // The current choices are captured before the views are replaced, because a new
            // ListCollectionView starts with its own current position.
            object supplyCurrent = coil.supplySystem.SystemTypeList != null ? coil.supplySystem.SystemTypeList.CurrentItem : null;
            object returnCurrent = coil.returnSystem.SystemTypeList != null ? coil.returnSystem.SystemTypeList.CurrentItem : null;
            coil.supplySystem.SystemTypeList = new ListCollectionView(supply);
            coil.returnSystem.SystemTypeList = new ListCollectionView(@return);
            // With no earlier choice, the first entry becomes current.
            if (supplyCurrent != null)
                coil.supplySystem.SystemTypeList.MoveCurrentTo(supplyCurrent);
            else
                coil.supplySystem.SystemTypeList.MoveCurrentToFirst();
            if (returnCurrent != null)
                coil.returnSystem.SystemTypeList.MoveCurrentTo(returnCurrent);
            else
                coil.returnSystem.SystemTypeList.MoveCurrentToFirst();
        }

        /// <summary>
        /// Writes the enabled coils into the device; returns false for anything that is not a
        /// pipe device.
        /// </summary>
        public override unsafe bool getProductData(CRevProduct product)
        {
            CRevPipeDevice device = product as CRevPipeDevice;
            if (device == null)
            {
                return false;
            }

            if (heatingCoil.isEnabled)
                heatingCoil.getCoilData(device.coil, CoilNative.getPressureDrop(device.coil));
            if (coolingCoil.isEnabled)
                coolingCoil.getCoilData(device.coolingCoil, CoilNative.getPressureDrop(device.coolingCoil));
            return true;
        }

        /// <summary>
        /// Shows the device's coils; returns false for anything that is not a pipe device.
        /// </summary>
        public override unsafe bool setProductData(CRevProduct product)
        {
            CRevPipeDevice device = product as CRevPipeDevice;
            if (device == null)
            {
                return false;
            }

            if (heatingCoil.isEnabled)
                heatingCoil.setCoilData(device.coil);
            if (coolingCoil.isEnabled)
                coolingCoil.setCoilData(device.coolingCoil);
            return true;
        }

        /// <summary>
        /// Recalculates only the cooling side and then calls the base calculation with a null item
        /// instead of a product.
        /// </summary>
        private void OnCoolCoilOptionsChanged(object sender, EventArgs e)
        {
            coolingCoil.calculateFlow();

            coolingCoil.calculateDp();

            // product
            base.DoCalculations(null);
        }
    }

    /// <summary>
    /// Builds the connection size list in its constructor and handles only the heating coil.
    /// </summary>
    [DefaultMember("Item")]
    internal class CRevRadiatorOptionsVM : CRevPipeDeviceOptionsVM             // <<< only 1 coil for heater/cooling
    {
        public CRevRadiatorOptionsVM() : base(ProductOptions.Radiator)
        {
            createSizeList();
        }

        public virtual ListCollectionView connectionSizes
        {
            get
            {
                var val = PropertyValue<ListCollectionView>("connectionSizes");
                return val;
            }
            set
            {
                SetPropertyValue<ListCollectionView>("connectionSizes", value);
            }
        }

        public override void fetchSystems(Document doc)
        {
            // Follows the same keep-or-first rule as the multi-coil fillCoilSystems, here for the
            // heating coil alone.
            object elSupplyCurrent = null;
            object elReturnCurrent = null;
            if (heatingCoil.supplySystem.SystemTypeList != null)
            {
                elSupplyCurrent = heatingCoil.supplySystem.SystemTypeList.CurrentItem;
            }
            if (heatingCoil.returnSystem.SystemTypeList != null)
            {
                elReturnCurrent = heatingCoil.returnSystem.SystemTypeList.CurrentItem;
            }
            Dictionary<ElementId, List<MEPSystem>> systemTypeMap = ElementIter.MEPSystemsOfSystemTypeMapping(doc, ViewDiscipline.Plumbing);
            List<CRevSystemItemVM> supply = fetchSupplySystemTypes(doc, false, systemTypeMap);
            List<CRevSystemItemVM> @return = fetchReturnSystemTypes(doc, false, systemTypeMap);
            heatingCoil.supplySystem.SystemTypeList = new ListCollectionView(supply);
            heatingCoil.returnSystem.SystemTypeList = new ListCollectionView(@return);
            if (elSupplyCurrent != null)
            {
                heatingCoil.supplySystem.SystemTypeList.MoveCurrentTo(elSupplyCurrent);
            }
            else
            {
                heatingCoil.supplySystem.SystemTypeList.MoveCurrentToFirst();
            }
            if (elReturnCurrent != null)
            {
                heatingCoil.returnSystem.SystemTypeList.MoveCurrentTo(elReturnCurrent);
            }
            else
            {
                heatingCoil.returnSystem.SystemTypeList.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// Writes the heating coil and the chosen connection size into the radiator; returns false
        /// for anything that is not a CRevRadiator. A calculated pressure drop keeps the
        /// radiator's own value.
        /// </summary>
        public override unsafe bool getProductData(CRevProduct product)
        {
            CRevRadiator radiatorData = product as CRevRadiator;
            if (radiatorData == null)
            {
                return false;
            }

            if (heatingCoil.isEnabled)
                heatingCoil.getCoilData(radiatorData.coil, CoilNative.getPressureDrop(radiatorData.coil));

            // CurrentItem is a boxed int from the size list and is null when nothing is selected,
            // in which case the native size is left unchanged.
            if (connectionSizes.CurrentItem != null)
            {
                CoilNative.setConnectionSize(radiatorData.coil, (int)connectionSizes.CurrentItem);
            }
            return true;
        }

        public override unsafe bool setProductData(CRevProduct product)
        {
            CRevRadiator radiatorData = product as CRevRadiator;
            if (radiatorData == null)
            {
                return false;
            }


            // Heating
            heatingCoil.requiredPower.Value = radiatorData.coil->requiredPower;
            // The design heating load is also taken from the required power.
            heatingCoil.designHeatingLoad.Value = radiatorData.coil->requiredPower;
            // Values at or below 0.0001 leave the room temperature unchanged, and larger values
            // are truncated, e.g. 55.7 becomes 55.
            if (radiatorData.coil->meanWaterTemp > 0.0001)
            {
                heatingCoil.roomTemperature.Value = (int)radiatorData.coil->meanWaterTemp;
            }

            if (heatingCoil.isEnabled)
                heatingCoil.setCoilData(radiatorData.coil);

            // Maps the native size to its list position: 10 goes to 0, 15 to 1 and 20 to 2. Any
            // other size keeps the current position.
            if (radiatorData.coil->connectionSize == 10)
            {
                connectionSizes.MoveCurrentToPosition(0);
            }
            if (radiatorData.coil->connectionSize == 15)
            {
                connectionSizes.MoveCurrentToPosition(1);
            }
            else if (radiatorData.coil->connectionSize == 20)
            {
                connectionSizes.MoveCurrentToPosition(2);
            }
            return true;
        }

        /// <summary>
        /// Moving to the first item and then to the next makes 15, at position 1, the default
        /// connection size.
        /// </summary>
        void createSizeList()
        {
            List<int> sizes = new List<int>();
            sizes.Add(10);
            sizes.Add(15);
            sizes.Add(20);

            ListCollectionView items = new ListCollectionView(sizes);
            items.MoveCurrentToFirst();
            items.MoveCurrentToNext();
            connectionSizes = items;
        }
    }

    /// <summary>
    /// Differs from the radiator only in the supply list it fetches for the heating coil.
    /// </summary>
    [DefaultMember("Item")]
    internal class CRevWaterRadiatorOptionsVM : CRevRadiatorOptionsVM
    {
        public override void fetchSystems(Document doc)
        {
            object elSupplyCurrent = null;
            object elReturnCurrent = null;
            if (heatingCoil.supplySystem.SystemTypeList != null)
            {
                elSupplyCurrent = heatingCoil.supplySystem.SystemTypeList.CurrentItem;
            }
            if (heatingCoil.returnSystem.SystemTypeList != null)
            {
                elReturnCurrent = heatingCoil.returnSystem.SystemTypeList.CurrentItem;
            }
            Dictionary<ElementId, List<MEPSystem>> systemTypeMap = ElementIter.MEPSystemsOfSystemTypeMapping(doc, ViewDiscipline.Plumbing);
            // Supply systems come from the hydronic distribution media system type rather than
            // from fetchSupplySystemTypes, while the return list uses the same query as the
            // radiator.
            List<CRevSystemItemVM> supply = fetchSystemTypes(doc, systemTypeId.type_hydronicDistributionMedia, systemTypeMap);
            List<CRevSystemItemVM> @return = fetchReturnSystemTypes(doc, false, systemTypeMap);
            heatingCoil.supplySystem.SystemTypeList = new ListCollectionView(supply);
            heatingCoil.returnSystem.SystemTypeList = new ListCollectionView(@return);
            if (elSupplyCurrent != null)
            {
                heatingCoil.supplySystem.SystemTypeList.MoveCurrentTo(elSupplyCurrent);
            }
            else
            {
                heatingCoil.supplySystem.SystemTypeList.MoveCurrentToFirst();
            }
            if (elReturnCurrent != null)
            {
                heatingCoil.returnSystem.SystemTypeList.MoveCurrentTo(elReturnCurrent);
            }
            else
            {
                heatingCoil.returnSystem.SystemTypeList.MoveCurrentToFirst();
            }
        }
    }
}
