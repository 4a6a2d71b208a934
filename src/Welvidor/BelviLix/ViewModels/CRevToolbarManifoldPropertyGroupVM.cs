/*
 * Builds a toolbar property group for manifold settings, adding an item for each setting the
 * manifold product group provides. The manual-values item drives three others. Its onValueChanged
 * callback, and one call at the end of the constructor, both run updateManualGivenFields, which
 * ties the temperature difference, given power and given pressure to the manual flag.
 * isManifoldGroup returns true for this type.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
    internal class CRevToolbarManifoldPropertyGroupVM : CRevToolbarPropertyGroupVM
    {
        public override bool isManifoldGroup { get { return true; } }

        public CRevToolbarManifoldPropertyGroupVM(Document doc, CRevProductPropertyGroup group)
        {
            // The direct cast throws InvalidCastException when group is not a manifold group, so
            // callers must pass one.
            CRevProductManifoldPropertyGroup manifoldGroup = (CRevProductManifoldPropertyGroup)group;
            // The list is created only when it is still null, so an existing list is reused.
            if (m_items == null)
                m_items = new List<CRevToolbarSimplePropertyItemVM>();

            name = group.name;

            if (manifoldGroup.isHeaderPipe != null)
            {
                isHeaderPipe = new CRevToolbarSimplePropertyItemVM(doc, manifoldGroup.isHeaderPipe);
                isHeaderPipe.groupName = group.name;
                this.m_items.Add(isHeaderPipe);
            }

            if (manifoldGroup.isManualValues != null)
            {
                isManualValues = new CRevToolbarSimplePropertyItemVM(doc, manifoldGroup.isManualValues);
                // Changing the manual flag re-runs updateManualGivenFields, so the dependent
                // fields follow it.
                isManualValues.onValueChanged = updateManualGivenFields;
                isManualValues.groupName = group.name;
                this.m_items.Add(isManualValues);
            }

            if (manifoldGroup.diffTemperature != null)
            {
                diffTemperature = new CRevToolbarSimplePropertyItemVM(doc, manifoldGroup.diffTemperature);
                // resetDisabledValue is set on this field and on given power and pressure, the
                // three fields that updateManualGivenFields enables and disables.
                diffTemperature.resetDisabledValue = true;
                diffTemperature.groupName = group.name;
                this.m_items.Add(diffTemperature);
            }

            if (manifoldGroup.givenPower != null)
            {
                givenPower = new CRevToolbarSimplePropertyItemVM(doc, manifoldGroup.givenPower);
                givenPower.resetDisabledValue = true;
                givenPower.groupName = group.name;
                this.m_items.Add(givenPower);
            }

            if (manifoldGroup.givenPressure != null)
            {
                givenPressure = new CRevToolbarSimplePropertyItemVM(doc, manifoldGroup.givenPressure);
                givenPressure.resetDisabledValue = true;
                givenPressure.groupName = group.name;
                this.m_items.Add(givenPressure);
            }

            // Applies the initial enabled state once every item exists. The method ignores its
            // argument and reads the items itself.
            updateManualGivenFields(this.isManualValues);
        }

        public virtual CRevToolbarSimplePropertyItemVM isHeaderPipe
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("isHeaderPipe");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("isHeaderPipe", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM isManualValues
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("isManualValues");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("isManualValues", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM diffTemperature
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("diffTemperature");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("diffTemperature", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM givenPower
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("givenPower");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("givenPower", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM givenPressure
        {
            get
            {
                var propertyValue = PropertyValue<CRevToolbarSimplePropertyItemVM>("givenPressure");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("givenPressure", value);
            }
        }

        /// <summary>
        /// If any of the four items is missing, nothing changes and the fields keep their current
        /// state. Otherwise the temperature difference becomes editable while manual values are on,
        /// and its value becomes resettable only when it is also optional. Given power and pressure
        /// follow the manual flag. isHeaderPipe is never touched.
        /// </summary>
        public void updateManualGivenFields(CRevToolbarSimplePropertyItemVM propItem)
        {
            if (this.isManualValues == null)
                return;
            if (this.diffTemperature == null)
                return;
            if (this.givenPower == null)
                return;
            if (this.givenPressure == null)
                return;

            this.diffTemperature.IsEditable = this.isManualValues.booleanValue;
            this.diffTemperature.doubleValue.IsEnabled = this.isManualValues.booleanValue                                                               //If manual values enabled, also temp reset should be possible
                                                && this.diffTemperature.isValueOptional;                                                           //And value should be such that can be reset (value cannot be reset if reset invalid)

            // The whole temperature field is enabled exactly when manual values are on.
            this.diffTemperature.IsEnabled = this.isManualValues.booleanValue;

            // Example: switching manual values off disables all three fields and makes the
            // temperature difference non-editable.
            this.givenPower.IsEnabled = this.isManualValues.booleanValue;
            this.givenPressure.IsEnabled = this.isManualValues.booleanValue;

            GC.KeepAlive(this);
        }
    }
}
