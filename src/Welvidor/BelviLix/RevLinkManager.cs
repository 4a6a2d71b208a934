/*
 * Links a model element with a schematic element by building two link records, each pointing at
 * the other element, and saving both. create returns the document-based manager only when the
 * schematic object is an Revit Element; its constructor picks project-scoped or document-local ids
 * depending on whether the two elements share a document. createLink then saves both sides,
 * wrapping them in one transaction when they share a document and letting each side open its own
 * otherwise. Two filter rules read the linked-element data stored on an element to keep only
 * linked elements, or to drop linked elements except those listed by id.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    class CRevLinkManager
    {
        /// <summary>
        /// Returns null when schemaData is not an Element; a modelData that is not an Element
        /// becomes null and makes the constructor throw ArgumentNullException.
        /// </summary>
        public static CRevLinkManager create(Object modelData, Object schemaData, int partTypeId)
        {
            Element schemaElem = null;
            schemaElem = schemaData as Element;
            if (schemaElem != null)
            {
                Element modelElem = null;
                modelElem = modelData as Element;
                return new CRevDocumentLinkManager(modelElem, schemaElem, partTypeId);
            }
            return null;
        }
        
        public virtual bool createLink()
        {
            return false;
        }

        public Object modelObject { get; set; }
        public Object schemaObject { get; set; }

        public CRevLinkData modelLinkData { get; set; }
        public CRevLinkData schemaLinkData { get; set; }

        /// <summary>
        /// partTypeId is not stored here; derived classes decide which side gets it.
        /// </summary>
        protected CRevLinkManager(Object mLinkData, Object sLinkData, int partTypeId)
        {
            modelObject = mLinkData;
            schemaObject = sLinkData;
        }
    }

    class CRevDocumentLinkManager : CRevLinkManager
    {
        public CRevDocumentLinkManager(Element modelElement, Element schematicElement, int partTypeId)
            : base(modelElement, schematicElement, partTypeId)
        {
            CRevSchematicLinkProject modelProject = null;
            CRevSchematicLinkProject schematicProject = null;

            modelProject = null;
            schematicProject = null;

            if (modelElement == null)
                throw new ArgumentNullException("modelElem");
            if (schematicElement == null)
                throw new ArgumentNullException("schematicElem");

            ObjectId modelLinkId;
            ObjectId schematicLinkId;

            //Other document
            if (!modelElement.Document.Equals(schematicElement.Document))
            {
                modelProject = CRevDocumentLinkData.fetchProjectData(modelElement.Document);
                schematicProject = CRevDocumentLinkData.fetchProjectData(schematicElement.Document);

                //Model is target
                modelLinkData = new CRevDocumentLinkData(modelElement);
                ObjectId doc_elem = new ObjectId(schematicProject.id, schematicElement.UniqueId.ToString());
                modelLinkData.linkId = doc_elem;

                modelLinkData.targetProjectData = modelProject;
                modelLinkData.sourceProjectData = schematicProject;


                //Schematic is target
                schemaLinkData = new CRevDocumentLinkData(schematicElement);
                ObjectId doc_elem2 = new ObjectId(modelProject.id, modelElement.UniqueId.ToString());
                schemaLinkData.linkId = doc_elem2;

                schemaLinkData.targetProjectData = schematicProject;
                schemaLinkData.sourceProjectData = modelProject;
            }
            else//Same document
            {
                //Model is target
                modelLinkData = new CRevDocumentLinkData(modelElement);
                ObjectId doc_elem = new ObjectId("", schematicElement.UniqueId.ToString());
                modelLinkData.linkId = doc_elem;

                //Schematic is target
                schemaLinkData = new CRevDocumentLinkData(schematicElement);
                ObjectId doc_elem2 = new ObjectId("", modelElement.UniqueId.ToString());
                schemaLinkData.linkId = doc_elem2;
            }


            // Only the schematic side gets the part type; the model side keeps the int default of
            // 0.
            schemaLinkData.partTypeId = partTypeId;
            
            GC.KeepAlive(this);
        }

        
        
        #region Override
        
        /// <summary>
        /// Always returns true; failures surface as exceptions from saveTo instead.
        /// </summary>
        public override bool createLink()
        {
            Transaction trans = null;


            CRevDocumentLinkData modelLinkData = null;
            CRevDocumentLinkData schematicLinkData = null;

            trans = null;

            modelLinkData = (CRevDocumentLinkData) this.modelLinkData;
            schematicLinkData = (CRevDocumentLinkData) this.schemaLinkData;


            trans = null;

            bool useTransaction = true;
            //in same doc, use larger transaction;
            if (modelLinkData.targetElement.Document.Equals(schematicLinkData.targetElement.Document))
            {
                trans = new Transaction(modelLinkData.targetElement.Document, CRevString.localStr(Welvidor.BelviLix.ELanguageMapping.eRendDlgTitle, "Schematic link created"));

                trans.Start();

                // For different documents useTransaction stays true and each saveTo starts and
                // commits its own transaction in its own document, so the first may be committed
                // even if the second fails.
                useTransaction = false;
            }


            this.modelLinkData.saveTo(useTransaction);
            this.schemaLinkData.saveTo(useTransaction);

            // trans is non-null exactly when useTransaction was set to false, so this commit only
            // runs on the transaction started above.
            if (!useTransaction)
                trans.Commit();

            GC.KeepAlive(this);

            return true;
        }

        #endregion
    }


    public class CRevLinkedObjectFilterRule : CRevElementFilterRuleBase
    {
        public CRevLinkedObjectFilterRule()
        {
        }

        #region Override

        protected override bool checkConnectorMatch(CRevConnector con)
        {
            // keep all elements
            return true;
        }

        /// <summary>
        /// Keeps an element only when its stored linked-element XML exists and deserializes with
        /// isLinked set; elements without that setting are rejected.
        /// </summary>
        protected override bool checkElementMatch(CRevElement revElem)
        {
            String xml = null;
            CRevSchematicElementLinkData linkData = null;

            xml = null;
            linkData = null;

            CRevElementSettings sett = new CRevElementSettings(revElem.element);
            xml = sett.value(CRevSettingNames.SchemaLinkedElementData);
            if (!String.IsNullOrEmpty(xml))
            {
                linkData = CRevSchematicElementLinkData.FromXmlString<CRevSchematicElementLinkData>(xml);
                if (linkData.isLinked)
                { 
                    GC.KeepAlive(this);
                    return true; 
                }
            }

            return false;
        }

        #endregion

    }


    /// <summary>
    /// Return All elements and linked elements ids (elements linked by other documents)
    /// </summary>
    public class CRevUnlinkedObjectAndIdsFilterRule : CRevElementIdsFilterRuleBase
    {
        public CRevUnlinkedObjectAndIdsFilterRule(List<ElementId> elemIds)
            : base(elemIds)
        {
        }

        public CRevUnlinkedObjectAndIdsFilterRule(ElementId elemId)
            : base(elemId)
        {
        }

        public CRevUnlinkedObjectAndIdsFilterRule()
        {
        }

        #region Override

        protected override bool checkConnectorMatch(CRevConnector con)
        {
            // keep all elements
            return true;
        }

        /// <summary>
        /// Example: an element whose id is in m_ruleConditions is kept even if linked; an unlisted
        /// element with isLinked true is rejected; an unlisted element without stored XML or with
        /// isLinked false is kept.
        /// </summary>
        protected override bool checkElementMatch(CRevElement revElem)
        {
            String xml = null;
            CRevSchematicElementLinkData linkData = null;
            ElementId id = null;

            id = null;
            xml = null;
            linkData = null;

            CRevElementSettings sett = new CRevElementSettings(revElem.element);
            // The id list is checked before reading the link data, so listed ids skip
            // deserialization.
            foreach (var item in this.m_ruleConditions)
            {
                if (item.Equals(revElem.element.Id))
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }
            
            xml = sett.value(CRevSettingNames.SchemaLinkedElementData);
            if (!String.IsNullOrEmpty(xml))
            {
                linkData = CRevSchematicElementLinkData.FromXmlString<CRevSchematicElementLinkData>(xml);
                if (linkData.isLinked)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            
            return true;
        }

        #endregion

    }
}
