/*
 * Keeps the state for installing products into a Revit document: the document and its UI wrapper,
 * the predefined part class, product, variant and properties XML, and the ids of elements
 * installed so far. installedElementIds prunes ids that no longer refer to valid elements each
 * time it is read. Helper methods test whether exactly one element is selected, make the active
 * variant's category visible inside a temporary transaction, and register categories with the
 * document's virtual data according to the part class.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Common;
using QPD = CQpd;

namespace Welvidor.BelviLix.Install
{
    public partial class CRevProductInstall
    {
        private Autodesk.Revit.DB.Document m_document;
        private Autodesk.Revit.UI.UIDocument m_uiDocument;
        private CRevDocument m_rdocument;
        private CRevProductManager m_prManager;
        private CRevProductInstallManager m_installStateManager;
        private List<ElementId> m_installedElementIds;
        private int m_preDefinedPartClass;
        private IRevInstallationOptionProvider m_installationOptions;
        private string m_preDefinedProductId;
        private string m_preDefinedVariantId;
        private string m_preDefinedPropertiesXML;
        private ViewDiscipline m_activeDiscipline;
        /// <summary>
        /// Starts with the Mechanical discipline, part class 0, empty predefined ids and XML, and
        /// an empty installed list; the product manager and installation options are not set here.
        /// </summary>
        public CRevProductInstall(Document doc)
        {
            this.m_document = doc;
            this.activeDiscipline = ViewDiscipline.Mechanical;
            this.m_uiDocument = new UIDocument(doc);
            this.m_rdocument = CRevDocument.get(doc);
            this.preDefinedPartClass = 0;
            this.preDefinedProductId = "";
            this.preDefinedVariantId = string.Empty;
            this.preDefinedPropertiesXML = string.Empty;
            this.m_installedElementIds = new List<ElementId>();
        }
        public int preDefinedPartClass
        {
            get { return this.m_preDefinedPartClass; }
            set { this.m_preDefinedPartClass = value; }
        }
        public IRevInstallationOptionProvider installationOptions
        {
            get { return this.m_installationOptions; }
            set { this.m_installationOptions = value; }
        }
        public string preDefinedProductId
        {
            get { return this.m_preDefinedProductId; }
            set { this.m_preDefinedProductId = value; }
        }
        public string preDefinedVariantId
        {
            get { return this.m_preDefinedVariantId; }
            set { this.m_preDefinedVariantId = value; }
        }
        public string preDefinedPropertiesXML
        {
            get { return this.m_preDefinedPropertiesXML; }
            set { this.m_preDefinedPropertiesXML = value; }
        }
        /// <summary>
        /// Each read rebuilds the list from the ids that still pass isValidElement and stores it
        /// back, so deleted elements drop out; the caller gets the live internal list, not a copy.
        /// Throws if the list is null, which the constructor prevents.
        /// </summary>
        public List<ElementId> installedElementIds
        {
            get
            {
                bool checkState = true;
                List<ElementId> validIds = null;

                if (this.m_installedElementIds == null)
                {
                    throw new ArgumentNullException("m_installedIds is null");
                }

                validIds = new List<ElementId>();
                foreach (ElementId id in this.m_installedElementIds)
                {
                    if (CRevDocument.isValidElement(this.m_document, id) == checkState)
                    {
                        validIds.Add(id);
                    }
                }
                this.m_installedElementIds = validIds;

                return this.m_installedElementIds;
            }
        }
        private bool isProductPreselected()
        {
            bool retVal = false;

            // True only for a selection of exactly one element; zero or several give false.
            if (this.m_uiDocument.Selection.SelectionElements(this.m_document).Count == 1)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }
            GC.KeepAlive(this);

            return retVal;
        }
        private bool checkProductVisibility()
        {
            bool retVal = false;
            bool valid = true;
            CRevProduct prod = null;
            Transaction tempTransaction = null;

            // Needs m_prManager and its active source and product to be set; a variant that is not
            // a CRevProduct gives false without touching the model.
            prod = this.m_prManager.activeSource.activeProduct.sizeData.activeVariant as CRevProduct;
            if (prod != null)
            {
                tempTransaction = new Transaction(this.m_document, "tmp");
                try
                {
                    bool modified = false;
                    tempTransaction.Start();
                    if (CRevUtil.checkVisibility(this.m_document, prod.category, ref modified))
                    {
                        // The temporary transaction is committed only when checkVisibility reports
                        // a change; otherwise it is disposed uncommitted and Revit rolls it back.
                        if (modified == valid)
                        {
                            tempTransaction.Commit();
                        }
                        // Success follows checkVisibility's result alone, whether or not it
                        // modified anything.
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                    }
                    GC.KeepAlive(this);
                }
                finally
                {
                    tempTransaction.Dispose();
                }
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }
        private void initVirtualDBCategories(Autodesk.Revit.DB.BuiltInCategory cat, QPD.partClassId pcId)
        {
            // The part's own category is always added, with the extra true argument; the calls
            // below add further categories by part class.
            m_rdocument.virtualData.addCategory(cat, true);
            if (pcId == CQpd.partClassId.LE_SEGMENT || pcId == CQpd.partClassId.LE_ANGLE)
            {
                m_rdocument.virtualData.addCategory(BuiltInCategory.OST_PipeAccessory);
            }

            // Electrical fixtures are added when Module1.bdwf maps the part class to the
            // electrical, HVAC or plumbing discipline.
            if (Module1.bdwf(pcId) == CQpd.disciplineId.ELECTRICAL
             || Module1.bdwf(pcId) == CQpd.disciplineId.HVAC
             || Module1.bdwf(pcId) == CQpd.disciplineId.PLUMBING)
            {
                m_rdocument.virtualData.addCategory(BuiltInCategory.OST_ElectricalFixtures);
            }

            if (pcId == CQpd.partClassId.OPEN_SINGLE_FLUIDPART_CONNECTOR)
            {
                m_rdocument.virtualData.addCategory(BuiltInCategory.OST_PipeAccessory);
            }
            GC.KeepAlive(this);

        }
    }
}
