/*
 * Builds the toolbar view model for a zone valve property group. Up to four items (the
 * measuring-valve flag, the calculate-differential-pressure flag, the differential pressure and
 * whether that pressure includes the measurer) are created, each only when the group defines it.
 * Both flags run updateDiffPressureFields when they change. It enables or disables the dependent
 * items according to the flags and revalidates the differential pressure, and the constructor
 * calls it once to set the initial state. Differential-pressure validation is routed through
 * validateDiffPressure.
 */
using Autodesk.Revit.DB;

using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;

using System.Diagnostics.CodeAnalysis;

using System;
using System.Collections.Generic;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    class CRevToolbarZoneValvePropertyGroupVM : CRevToolbarPropertyGroupVM
    {
        public CRevToolbarZoneValvePropertyGroupVM(Document doc, CRevProductPropertyGroup group)
        {
            CRevProductZoneValvePropertyGroup zoneGroup = null;

            // The direct cast requires group to be a CRevProductZoneValvePropertyGroup; any other
            // type throws InvalidCastException.
            zoneGroup = (CRevProductZoneValvePropertyGroup)group;

            if (m_items == null)
            {
                m_items = new List<CRevToolbarSimplePropertyItemVM>();
            }

            name = group.name;

            if (zoneGroup.isMeasuringValve != null)
            {
                isMeasurer = new CRevToolbarSimplePropertyItemVM(doc, zoneGroup.isMeasuringValve);
                isMeasurer.onValueChanged = updateDiffPressureFields;
                isMeasurer.groupName = group.name;
                m_items.Add(isMeasurer);
            }

            if (zoneGroup.calculateDiffPressure != null)
            {
                calculateDiffPressure = new CRevToolbarSimplePropertyItemVM(doc, zoneGroup.calculateDiffPressure);
                // Both flags share the same handler, because either one changes which fields are
                // editable.
                calculateDiffPressure.onValueChanged = updateDiffPressureFields;
                calculateDiffPressure.groupName = group.name;
                calculateDiffPressure.resetDisabledValue = true;
                m_items.Add(calculateDiffPressure);
            }

            if (zoneGroup.differentialPressure != null)
            {
                differentialPressure = new CRevToolbarSimplePropertyItemVM(doc, zoneGroup.differentialPressure);
                differentialPressure.doubleValue.ValueValidation = validateDiffPressure;
                differentialPressure.doubleValue.InformFormatError = true;
                differentialPressure.groupName = group.name;
                differentialPressure.resetDisabledValue = true;
                m_items.Add(differentialPressure);
            }

            if (zoneGroup.diffPressureIncludeMeasurer != null)
            {
                diffPressureIncludeMeasurer = new CRevToolbarSimplePropertyItemVM(doc, zoneGroup.diffPressureIncludeMeasurer);
                diffPressureIncludeMeasurer.groupName = group.name;
                diffPressureIncludeMeasurer.resetDisabledValue = true;
                m_items.Add(diffPressureIncludeMeasurer);
            }

            // Applies the initial enabled state; it returns without change unless all four items
            // were created.
            updateDiffPressureFields(isMeasurer);
        }

        /// <summary>
        /// Always true, identifying this group as the zone-valve kind to code that checks this flag
        /// on the base type.
        /// </summary>
        public override bool isZoneValveGroup
        {
            get
            {
                return true;
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM isMeasurer
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "isMeasurer");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("isMeasurer", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM differentialPressure
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "differentialPressure");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("differentialPressure", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM calculateDiffPressure
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "calculateDiffPressure");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("calculateDiffPressure", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM diffPressureIncludeMeasurer
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "diffPressureIncludeMeasurer");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("diffPressureIncludeMeasurer", value);
            }
        }

        [SuppressMessage("ReSharper", "VSTHRD105")]
        public void updateDiffPressureFields(CRevToolbarSimplePropertyItemVM propItem)
        {
            // All four items must exist; otherwise enabled states are left untouched.
            if (isMeasurer == null)
            {
                return;
            }

            if (differentialPressure == null)
            {
                return;
            }

            if (calculateDiffPressure == null)
            {
                return;
            }

            if (diffPressureIncludeMeasurer == null)
            {
                return;
            }

            // The differential pressure is editable only when the valve is not a measurer and
            // calculation is off. Example: measurer off with calculate on disables the pressure
            // but leaves both other items enabled.
            differentialPressure.IsEnabled = isMeasurer.booleanValue == false && calculateDiffPressure.booleanValue == false;
            differentialPressure.doubleValue.IsEnabled = isMeasurer.booleanValue == false && calculateDiffPressure.booleanValue == false;
            // A measuring valve disables every dependent item.
            calculateDiffPressure.IsEnabled = isMeasurer.booleanValue == false;
            diffPressureIncludeMeasurer.IsEnabled = isMeasurer.booleanValue == false;

            // Revalidates after the enabled states change, so the status matches the new state.
            differentialPressure.doubleValue.ForceValidation();

            // A disabled pressure gets an empty error, which the validators in this code treat as
            // success.
            if (differentialPressure.IsEnabled == false || differentialPressure.doubleValue.IsEnabled == false)
            {
                string err = "";
                differentialPressure.updateValidationStatus(err);
            }

            GC.KeepAlive(this);
        }

        [SuppressMessage("ReSharper", "VSTHRD105")]
        public bool validateDiffPressure(double val, ref string err)
        {
            // val is not examined; the result is whatever updateValidationStatus returns for the
            // editor's error text.
            bool result = differentialPressure.updateValidationStatus(err);
            GC.KeepAlive(this);
            return result;
        }
    }
}
