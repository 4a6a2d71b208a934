/*
 * Builds a toolbar property group with one item per product attached through an info provider. The
 * constructor stores the document and fills the list through setAttachedProducts. Later calls to
 * that method update the existing items' values and do not add items.
 */
using System;
using System.Collections.Generic;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
    internal class CRevToolbarAttachedProductGroupVM : CRevToolbarPropertyGroupVM
     {
        protected Autodesk.Revit.DB.Document m_document;

        protected CRevToolbarAttachedProductGroupVM() { }

        public CRevToolbarAttachedProductGroupVM(Autodesk.Revit.DB.Document document, IRevAttachedProductInfoProvider infoProvider)
        {
            m_items = new List<CRevToolbarSimplePropertyItemVM>();
            m_document = document;
            setAttachedProducts(infoProvider);
        }

        public void setAttachedProducts(IRevAttachedProductInfoProvider infoProvider)
        {
            CRevProductConstantStringParameterProperty cProdProp = null;
            CRevAttachedProductInfo currentProductInfo = null;
            CRevToolbarSimplePropertyItemVM currentItemVM = null;
            CRevAttachedProductInfo newProductInfo = null;

            // An empty list means a first fill: each provider entry becomes one item carrying its
            // product class, group and code. The group name is reassigned on every entry, so it
            // ends up as the last entry's group.
            if (m_items.Count == 0)
            {
                foreach (var cProd in infoProvider.attachedProductInfo)
                {
                    currentProductInfo = cProd;
                    this.name = currentProductInfo.attachedProductGroup;
                    cProdProp = new CRevProductConstantStringParameterProperty(currentProductInfo.attachedProductClass);
                    cProdProp.groupName = currentProductInfo.attachedProductGroup;
                    cProdProp.value = currentProductInfo.attachedProductCode;
                    cProdProp.neverRestoreFromMemory = true;
                    m_items.Add(new CRevToolbarSimplePropertyItemVM(m_document, cProdProp));
                }
            }
            else
            {
                // Refill path, where the item count stays fixed. An item whose name equals a
                // provided product class gets that product's code, and an item with no match keeps
                // its value. When the provider is null or empty, every item's value is cleared.
                foreach (var propGroup in m_items)
                {
                    currentItemVM = propGroup;

                    if (infoProvider != null && infoProvider.attachedProductInfo.Count > 0)
                    {
                        foreach (var attProd in infoProvider.attachedProductInfo)
                        {
                            newProductInfo = attProd;
                            if (propGroup.name.Equals(newProductInfo.attachedProductClass))
                            {
                                propGroup.stringValue.ValueString = newProductInfo.attachedProductCode;
                            }
                        }
                    }
                    else
                    {
                        propGroup.stringValue.ValueString = String.Empty;
                    }
                }
            }
            GC.KeepAlive(this);
        }
    }
}
