/*
 * Builds the toolbar view model for a pressure-measurer property group. Up to three items (the
 * measurer flag, the pressure type and the set-point pressure) are created from the group, each
 * only when the group defines it, and added to m_items. Changing the flag item runs updateFields,
 * which enables or disables the other two items to match the flag and revalidates the set point.
 * The constructor also calls updateFields once so that the initial enabled state matches the flag.
 * Set-point validation goes through validateSetPointPressure.
 */
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using Document = Autodesk.Revit.DB.Document;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    class CRevToolbarPressurerMeasurerPropertyGroupVM : CRevToolbarPropertyGroupVM
    {
        public CRevToolbarPressurerMeasurerPropertyGroupVM(Document doc, CRevProductPropertyGroup group)
        {
            CRevPressureMeasurerPropertyGroup pressureMeasurerGroup = null;

            // The direct cast requires group to be a CRevPressureMeasurerPropertyGroup; any other
            // type throws InvalidCastException here.
            pressureMeasurerGroup = (CRevPressureMeasurerPropertyGroup)group;

            if (m_items == null)
            {
                m_items = new List<CRevToolbarSimplePropertyItemVM>();
            }

            name = group.name;

            if (pressureMeasurerGroup.isPressureMeasurer != null)
            {
                isPressureMeasurer = new CRevToolbarSimplePropertyItemVM(doc, pressureMeasurerGroup.isPressureMeasurer);
                // Only the flag item is wired to updateFields, so only toggling the flag
                // re-evaluates whether the type and set-point items are editable.
                isPressureMeasurer.onValueChanged = updateFields;
                isPressureMeasurer.groupName = group.name;
                m_items.Add(isPressureMeasurer);
            }

            if (pressureMeasurerGroup.pressureType != null)
            {
                pressureType = new CRevToolbarSimplePropertyItemVM(doc, pressureMeasurerGroup.pressureType);
                pressureType.groupName = group.name;
                pressureType.resetDisabledValue = true;
                m_items.Add(pressureType);
            }

            if (pressureMeasurerGroup.pressureSetPoint != null)
            {
                pressureSetPoint = new CRevToolbarSimplePropertyItemVM(doc, pressureMeasurerGroup.pressureSetPoint);
                pressureSetPoint.doubleValue.ValueValidation = validateSetPointPressure;
                pressureSetPoint.doubleValue.InformFormatError = true;
                pressureSetPoint.resetDisabledValue = true;
                pressureSetPoint.groupName = group.name;
                m_items.Add(pressureSetPoint);
            }

            // Applies the initial state once all items exist. The argument may be null, and
            // updateFields returns without change if any of the three items was not created.
            updateFields(isPressureMeasurer);
        }

        /// <summary>
        /// Always true, identifying this group as the pressure-measurer kind to code that checks
        /// this flag on the base type.
        /// </summary>
        public override bool isPressureMeasurerGroup
        {
            get
            {
                return true;
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM isPressureMeasurer
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "isPressureMeasurer");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("isPressureMeasurer", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM pressureType
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "pressureType");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("pressureType", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM pressureSetPoint
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "pressureSetPoint");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("pressureSetPoint", value);
            }
        }

        [SuppressMessage("ReSharper", "VSTHRD105")]
        public void updateFields(CRevToolbarSimplePropertyItemVM propItem)
        {
            // All three items must exist; if the group lacked any of them, enabled states are left
            // as they are.
            if (isPressureMeasurer == null)
            {
                return;
            }

            if (pressureType == null)
            {
                return;
            }

            if (pressureSetPoint == null)
            {
                return;
            }

            bool isEnabled = isPressureMeasurer.booleanValue;

            pressureType.IsEnabled = isEnabled;

            pressureSetPoint.IsEnabled = isEnabled;
            pressureSetPoint.doubleValue.IsEnabled = isEnabled;

            // Revalidates after the enabled state changes, so the set point's status reflects the
            // new state.
            pressureSetPoint.doubleValue.ForceValidation();

            // With the flag off, the status is updated with an empty error, the value the
            // validators in this code treat as success.
            if (isEnabled == false)
            {
                string err = "";
                pressureSetPoint.updateValidationStatus(err);
            }

            GC.KeepAlive(this);
        }

        [SuppressMessage("ReSharper", "VSTHRD105")]
        public bool validateSetPointPressure(double val, ref string err)
        {
            // val is not examined; the result is whatever updateValidationStatus returns for the
            // error text the editor passed in.
            bool result = pressureSetPoint.updateValidationStatus(err);
            GC.KeepAlive(this);
            return result;
        }
    }
}
