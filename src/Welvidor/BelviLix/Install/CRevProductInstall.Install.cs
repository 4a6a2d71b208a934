using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.Install
{
    public partial class CRevProductInstall
    {
        /// <summary>
        /// Installs products until the user leaves the toolbar: the product is the predefined one
        /// (part class, product and variant ids) from the dataset, else that of the one selected
        /// instance. The toolbar's "select product" and "create similar" start a new round, with
        /// the instance selected then. False when there is no product or the installation was
        /// cancelled.
        /// </summary>
        public bool install()
        {
            m_prManager = new CRevProductManager(m_document);
            m_prManager.installationOptions = installationOptions;
            CRevDatasetProductSource datasetSource = new CRevDatasetProductSource(m_rdocument);
            m_prManager.addProductSource(datasetSource);
            m_prManager.addProductSource(new CRevDocumentProductSource(m_rdocument));
            m_prManager.activeSource = datasetSource;

            CRevInstallationResult result = CRevInstallationResult.SelectProduct;
            while (result == CRevInstallationResult.SelectProduct || result == CRevInstallationResult.CreateSimilar)
            {
                if (!selectProduct() || !checkProductVisibility())
                    return false;
                CRevProduct product = (CRevProduct)m_prManager.activeSource.activeProduct.sizeData.activeVariant;
                initVirtualDBCategories(product.category, product.classification.partClassId);

                m_installStateManager = new CRevProductInstallManager(m_document);
                result = m_installStateManager.installProduct(m_prManager, CRevInstallationMethod.Default);
                m_installedElementIds.AddRange(m_installStateManager.allInstalledElementIds);
                // The predefined product serves the first round only.
                preDefinedProductId = string.Empty;
            }
            return result != CRevInstallationResult.Cancel;
        }

        /// <summary>
        /// Makes the product to install active in the manager's active source.
        /// </summary>
        private bool selectProduct()
        {
            m_prManager.referenceInstance = null;
            IRevProductFamily family = null;
            if (!string.IsNullOrEmpty(preDefinedProductId))
            {
                IList<IRevProductFamily> products = ((CRevProductSource)m_prManager.activeSource).filteredProducts((CQpd.partClassId)preDefinedPartClass, null);
                foreach (IRevProductFamily candidate in products ?? new List<IRevProductFamily>())
                {
                    if (candidate.sizeData.activeVariant != null && candidate.sizeData.activeVariant.id == preDefinedProductId)
                    {
                        family = candidate;
                        break;
                    }
                }
                if (family != null && !string.IsNullOrEmpty(preDefinedVariantId))
                    family.sizeData.setActiveVariant(preDefinedVariantId);
            }
            else if (isProductPreselected())
            {
                FamilyInstance instance = m_uiDocument.Selection.SelectionElements(m_document)[0] as FamilyInstance;
                if (instance != null)
                {
                    m_prManager.referenceInstance = new CRevProductElement(instance);
                    CRevProduct product = CRevProduct.create(instance.Symbol);
                    product.familySymbol = instance.Symbol;
                    family = CRevProductFamily.create(product);
                }
            }
            if (family == null || !(family.sizeData.activeVariant is CRevProduct))
                return false;
            m_prManager.activeSource.activeProduct = family;
            return true;
        }
    }
}
