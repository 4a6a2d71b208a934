/*
 * Prepares the install toolbar for one product. init rebuilds the property groups and the flat
 * list of their items, and wires each item's change and validation callbacks. It then sets up the
 * radiator connection panel, the ribbon, the attachment and the placement mode, and validates the
 * properties last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevInstallToolbarVM
    {
        /// <summary>
        /// Fills the toolbar for one product: its installation property groups and items (each
        /// value change goes to updatePropertyValue), the radiator connection panel, the ribbon
        /// panels, the attachment's properties, and the placement mode last used for this kind
        /// of product.
        /// </summary>
        public void init(CRevProduct product, CRevProductPropertyManager propManager, CRevAttachedProduct attachedProduct,
            Action<CRevToolbarSimplePropertyItemVM> updatePropertyValue, Action<bool> interruptRevitAction)
        {
            // m_selfChange stays true through the setup below and is cleared just before
            // validateProperties runs.
            m_selfChange = true;
            interruptRevit = interruptRevitAction;
            // The key is the runtime type name; a product of class CRevProduct gives
            // "CRevProduct".
            propertiesId = product.GetType().Name;
            m_propertyGroupsItems = new List<CRevToolbarPropertyGroupVM>();
            m_propertyItems = new List<CRevToolbarSimplePropertyItemVM>();
            foreach (CRevProductPropertyGroup group in propManager.installationPropertyGroups)
            {
                CRevToolbarPropertyGroupVM groupVM = new CRevToolbarPropertyGroupVM(propManager.document, group);
                m_propertyGroupsItems.Add(groupVM);
                foreach (CRevToolbarSimplePropertyItemVM item in groupVM.items)
                {
                    // Value changes go to the caller's callback, while validation goes to this
                    // class's own onValidated.
                    item.onValueChanged = updatePropertyValue;
                    item.onValueValidated = onValidated;
                    m_propertyItems.Add(item);
                }
            }
            // The view wraps the flat list built above, so the items of every group appear in one
            // list, in group order.
            propertyItems = new ListCollectionView(m_propertyItems);

            radiatorConnVM = new CRevToolbarRadiatorConnLocVM();
            radiatorConnVM.showRadiatorPreview = product.showRadiatorPreview;

            initRibbon(product, propManager, interruptRevitAction);
            productSelectionPanel.attachedProductClass = product.attachedProductClass;
            if (attachedProduct != null)
                setAttachedProductProperties(propManager.document, attachedProduct);

            // Two static fields keep the last mode, one for components and one for terminals,
            // shared across toolbar instances.
            placementMode = product.componentInstallation ? sm_previousModeForComponents : sm_previousModeForTerminals;
            m_selfChange = false;
            validateProperties();
        }
    }
}
