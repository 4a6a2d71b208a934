/*
 * Builds the toolbar view model for a sprinkler property group and keeps it in step with the
 * sprinkler's MEP system. The constructor hooks the connection group's system item so that
 * selecting a system reads the coverage area and required pressure from it. It also attaches fresh
 * coverage-area and required-pressure properties to that system item. Coverage area and flow
 * density feed setCalculatedValues, which derives a pressure from the flow density and the group's
 * k-factor. validate checks the given pressure and that derived pressure together, and
 * updateRequiredPressure copies the area and given pressure onto the system item. Pressures held
 * in the items are multiplied by 1000 relative to the values read from the group or the system.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Reflection;
using Welvidor.BelviLix;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    class CRevToolbarSprinklerPropertyGroupVM : CRevToolbarPropertyGroupVM
    {
        /// <summary>
        /// Source group; supplies the k-factor and the coverage and pressure properties.
        /// </summary>
        private CRevProductSprinklerPropertyGroup m_sprinklerGroup = null;
        /// <summary>
        /// System item of the connection group; updateRequiredPressure writes the area and given
        /// pressure into its properties.
        /// </summary>
        private CRevToolbarSystemItemVM m_systemVM = null;

        /// <summary>
        /// Id of the last system handled by systemChanged; a selection with the same id is skipped.
        /// It starts at -1.
        /// </summary>
        private long m_lastSystemId;
        /// <summary>
        /// Set for a reference instance; the next updateSystemParameters call then skips reading
        /// and clears the flag, so the group's own values survive the first system read and later
        /// reads proceed normally.
        /// </summary>
        private bool m_preventSystemParameterReading = false;

        /// <summary>
        /// Read from the document; when true, validate only requires non-negative pressures instead
        /// of the 300 threshold.
        /// </summary>
        private bool m_calculationDataDisabled = false;

        public CRevToolbarSprinklerPropertyGroupVM(Document doc, CRevProductPropertyGroup group,
            CRevToolbarConnectionPropertyGroupVM connGroupVM)
        {
            CRevProductSprinklerPropertyGroup sprGroup = null;
            CRevDocument crevDoc = null;

            m_systemVM = connGroupVM.system;

            sprGroup = (CRevProductSprinklerPropertyGroup)group;

            m_sprinklerGroup = sprGroup;

            m_lastSystemId = -1;
            m_preventSystemParameterReading = false;
            if (m_sprinklerGroup.isReferenceInstance)
            {
                m_preventSystemParameterReading = true;
            }

            crevDoc = CRevDocument.get(doc);
            m_calculationDataDisabled = crevDoc.isSprinklerCalculationDataDisabled;

            m_items = new List<CRevToolbarSimplePropertyItemVM>();

            // Assigns the system item's callback, so from now on each system selection runs
            // systemChanged here.
            connGroupVM.system.systemChanged = systemChanged;

            connGroupVM.system.systemProperty.coverageArea = new CRevProductDoubleParameterProperty(CRevString.localStr(63460, "Area of Coverage"), CSharedParamId.SHPRM_SPRINKLER_COVERAGE_AREA, SpecTypeId.Area);
            // The required-pressure property has no spec type and uses sprinkler-specific units
            // instead.
            connGroupVM.system.systemProperty.givenSprinklerPressure = new CRevProductDoubleParameterProperty(CRevString.localStr(63468, "Required Pressure Level"), CSharedParamId.SHPRM_SPRINKLER_REQUIRED_PRESSURE, (ForgeTypeId)null);
            connGroupVM.system.systemProperty.givenSprinklerPressure.useSpecialUnits = true;
            connGroupVM.system.systemProperty.givenSprinklerPressure.unit.initSprinklerUnits();

            coverageArea = new CRevToolbarSimplePropertyItemVM(doc, sprGroup.coverageArea);
            coverageArea.onValueChanged = setCalculatedValues;
            coverageArea.groupName = group.name;
            m_items.Add(coverageArea);

            if (sprGroup.coverageAreaForOPR != null)
            {
                coverageAreaForOPR = new CRevToolbarSimplePropertyItemVM(doc, sprGroup.coverageAreaForOPR);
                coverageAreaForOPR.groupName = group.name;
                m_items.Add(coverageAreaForOPR);
            }

            flowDensity = new CRevToolbarSimplePropertyItemVM(doc, sprGroup.flowDensity);
            flowDensity.unitType = CRevString.localStr(63514, "mm/min");
            flowDensity.onValueChanged = setCalculatedValues;
            flowDensity.groupName = group.name;
            m_items.Add(flowDensity);

            pressureByFlowDensity = new CRevToolbarSimplePropertyItemVM(doc, sprGroup.pressureByFlowDensity);
            pressureByFlowDensity.unitType = CRevString.localStr(63516, "mBar");
            pressureByFlowDensity.doubleValue.ValueValidation = validate;
            pressureByFlowDensity.doubleValue.InformFormatError = true;
            pressureByFlowDensity.groupName = group.name;
            // Not editable in the UI; in this code its value is written only by
            // setCalculatedValues.
            pressureByFlowDensity.IsEnabled = false;
            m_items.Add(pressureByFlowDensity);

            givenPressure = new CRevToolbarSimplePropertyItemVM(doc, sprGroup.givenPressure);
            givenPressure.unitType = CRevString.localStr(63516, "mBar");
            // Editing the given pressure pushes it and the area to the system item through
            // updateRequiredPressure.
            givenPressure.onValueChanged = updateRequiredPressure;
            givenPressure.doubleValue.ValueValidation = validate;
            givenPressure.doubleValue.InformFormatError = true;
            givenPressure.groupName = group.name;

            // Scales the loaded value by 1000, the same factor used for the derived pressure and
            // for pressures read from the system, so all of them are compared on one scale against
            // the 300 threshold.
            givenPressure.doubleValue.Value = givenPressure.doubleValue.Value * 1000.0;

            m_items.Add(givenPressure);

            // Computes the initial derived pressure, with no changed item passed.
            setCalculatedValues(null);
        }

        public override bool isSprinklerGroup
        {
            get
            {
                return true;
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM coverageArea
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "coverageArea");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("coverageArea", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM coverageAreaForOPR
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "coverageAreaForOPR");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("coverageAreaForOPR", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM givenPressure
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "givenPressure");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("givenPressure", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM flowDensity
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "flowDensity");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("flowDensity", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM pressureByFlowDensity
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "pressureByFlowDensity");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("pressureByFlowDensity", value);
            }
        }

        [SuppressMessage("ReSharper", "VSTHRD105")]
        public void updateRequiredPressure(CRevToolbarSimplePropertyItemVM propItem)
        {
            if (givenPressure == null)
            {
                return;
            }

            if (pressureByFlowDensity == null)
            {
                return;
            }

            // Revalidates the derived-pressure item, whose validator is validate, so the shared
            // pressure rule is re-evaluated after the given pressure changes.
            pressureByFlowDensity.doubleValue.ForceValidation();

            m_systemVM.systemProperty.coverageArea.value = coverageArea.doubleValue.Value;

            // The given pressure is copied as held in the item, that is, already multiplied by
            // 1000.
            m_systemVM.systemProperty.givenSprinklerPressure.value = givenPressure.doubleValue.Value;

            GC.KeepAlive(this);
        }

        public override void setCalculatedValues(CRevToolbarSimplePropertyItemVM propItem)
        {
            double pressure, Qp, area;
            CRevProductDoubleParameterProperty areaProperty = null;

            if (flowDensity == null)
            {
                return;
            }

            if (coverageArea == null)
            {
                return;
            }

            if (pressureByFlowDensity == null)
            {
                return;
            }

            if (givenPressure == null)
            {
                return;
            }

            areaProperty = m_sprinklerGroup.coverageArea.referenceProperty as CRevProductDoubleParameterProperty;

            Qp = flowDensity.doubleValue.Value;

            area = coverageArea.doubleValue.Value;

            // The OPR coverage area, when present, always mirrors the coverage area.
            if (coverageAreaForOPR != null)
            {
                coverageAreaForOPR.doubleValue.Value = area;
            }

            // Flow times area. Example: density 5 and area 12 give Qp 60.
            Qp = Qp * area;

            pressure = 0.0;
            // If the k-factor's magnitude is 1e-9 or less, no division happens: the derived
            // pressure keeps its previous value and nothing is pushed or revalidated.
            if (Math.Abs(m_sprinklerGroup.k_factor) > 1e-09)
            {
                // pressure = (Qp / k)² × 1000. Example: Qp 60 and k 80 give 0.5625 × 1000 = 562.5.
                pressure = Qp * Qp / (m_sprinklerGroup.k_factor * m_sprinklerGroup.k_factor) * 1000.0;

                this.pressureByFlowDensity.doubleValue.Value = pressure;

                // Pushes the area and given pressure to the system item and revalidates the
                // derived pressure, then the given pressure.
                updateRequiredPressure(propItem);

                givenPressure.doubleValue.ForceValidation();
            }
            GC.KeepAlive(this);
        }

        [SuppressMessage("ReSharper", "VSTHRD105")]
        public bool validate(double val, ref string err)
        {
            bool result = true;

            // Validation fails if either pressure item is missing.
            if (givenPressure == null)
            {
                return false;
            }

            if (pressureByFlowDensity == null)
            {
                return false;
            }

            // An error already passed in by the editor is shown on both pressure items and fails
            // validation without checking the values.
            if (err != null && err.Length > 0)
            {
                givenPressure.updateValidationStatus(err);
                pressureByFlowDensity.updateValidationStatus(err);

                GC.KeepAlive(this);

                return false;
            }

            // val is not used; both items' current values are read, because the rule spans the two
            // fields.
            if (m_calculationDataDisabled == true)
            {
                if (givenPressure.doubleValue.Value >= 0.0 && pressureByFlowDensity.doubleValue.Value >= 0.0)
                {
                    err = "";
                }
                else
                {
                    err = CRevString.localStr(63566, "Invalid value");
                }
            }
            else
            {
                // At least one of the two pressures must reach 300. Example: given 250 with
                // derived 562.5 passes, while given 250 with derived 0 fails.
                if( givenPressure.doubleValue.Value >= 300.0 ||
                    pressureByFlowDensity.doubleValue.Value >= 300.0)
                {
                    err = "";
                }
                else
                {
                    // Pressure at the sprinkler must be at least 300 mbar. Enter pressure or flow density.
                    err = CRevString.localStr(762, "Pressure at the sprinkler must be at least 300 mbar. Enter pressure or flow density.");
                }
            }

            // Both items get the same status, since either one can satisfy the rule.
            givenPressure.updateValidationStatus(err);
            pressureByFlowDensity.updateValidationStatus(err);

            result = (err == null || err.Length == 0);

            GC.KeepAlive(this);

            return result;
        }

        public void updateSystemParameters(MEPSystem system)
        {
            if (coverageArea == null)
            {
                return;
            }

            if (givenPressure == null)
            {
                return;
            }

            // One-time skip for a reference instance; the flag is cleared so the next call reads
            // normally.
            if (m_preventSystemParameterReading == true)
            {
                m_preventSystemParameterReading = false;
                return;
            }

            double area = 0.0;
            double pressure = 0.0;

            // With a null system, area and pressure both end up as 0 in the items.
            if (system != null)
            {
                using (CElementParameters ep1 = new CElementParameters(system))
                {
                    ep1.tryGetValue(CSharedParamId.SHPRM_SPRINKLER_COVERAGE_AREA, ref area, UnitTypeId.SquareMeters);
                }

                using (CElementParameters ep2 = new CElementParameters(system))
                {
                    // Pressure is read in the given pressure's default unit and then multiplied by
                    // 1000 to match the scale held in the item.
                    ep2.tryGetValue(CSharedParamId.SHPRM_SPRINKLER_REQUIRED_PRESSURE, ref pressure, m_sprinklerGroup.givenPressure.unit.defaultUnit);
                }
                pressure = pressure * 1000.0;
            }

            coverageArea.doubleValue.Value = area;
            givenPressure.doubleValue.Value = pressure;

            GC.KeepAlive(this);
        }

        public void systemChanged(CRevToolbarSystemItemVM item)
        {
            // Nothing happens when no system is selected.
            if (item.selectedSystem == null)
            {
                GC.KeepAlive(this);
                return;
            }

            // Reselecting the same system skips both the model sync and the parameter read.
            if (m_lastSystemId == item.selectedSystem.Id)
            {
                GC.KeepAlive(this);
                return;
            }

            // The selection is written to the model first; the system read afterwards comes from
            // systemProperty.value.
            item.synchToModel();

            if(item.systemProperty != null)
            {
                MEPSystem presSystem = null;
                if (item.systemProperty.value != null)
                {
                    presSystem = (item.systemProperty.value);
                    // Records this id so that the next identical selection is skipped.
                    m_lastSystemId = Welvidor.RevitAPI.Element.ElemId.GetValue(presSystem.Id);

                    // A newly created system is not read from, so the area and pressure already in
                    // the items stay as they are.
                    if (item.isNewSystem == false)
                    {
                        updateSystemParameters(presSystem);
                    }
                }
            }
        }
    }
}
