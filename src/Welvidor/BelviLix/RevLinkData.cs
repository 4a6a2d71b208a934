/*
 * Builds the per-side records for a link between two Revit elements and writes each side into its
 * element's document. fetchProjectData reads a project id from a named DataStorage element, or
 * makes a new GUID when none is stored, and takes the path from the central model or the document
 * file. CRevDocumentLinkData.saveTo then creates the link on its target element, stores a freshly
 * made project id in a new DataStorage element, and merges the other side's project into the
 * target document's mapping table. saveTo either runs in its own transaction or relies on one the
 * caller has already started.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using System;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Holds one side of a link: the id to point at, both sides' project records and the part type;
    /// the base saveTo writes nothing and returns false.
    /// </summary>
    class CRevLinkData
    {
        public CRevLinkData()
        { }

        public Welvidor.RevitAPI.Element.ObjectId linkId { get; set; }
        public CRevSchematicLinkProject targetProjectData { get; set; }
        public CRevSchematicLinkProject sourceProjectData { get; set; }
        public int partTypeId { get; set; }

        public virtual bool saveTo(bool useTransaction) { return false; }
    }

    class CRevDocumentLinkData : CRevLinkData
    {
        /// <summary>
        /// The element given here is the one the link is created on, and its Document is where all
        /// of saveTo's writes go.
        /// </summary>
        public CRevDocumentLinkData(Element elem)
        {
            targetElement = elem;
        }
        public Element targetElement { get; set; }
        
        /// <summary>
        /// Returns null both when no DataStorage with the project-id name exists and when it exists
        /// but holds no value.
        /// </summary>
        public static String fetchProjectId(Document doc)
        {
            String value = null;
            DataStorage data = null;

            value = null;

            CRevElementSettings setting = null;
            
            Guid schemaId = CRevElementSettings.schemaId();
            data = ElementIter.DataStorageByName(doc, schemaId, DataStorageNames.SchemaProjectId);
            value = null;
            if (data != null)
            {
                setting = new CRevElementSettings(data);
                value = setting.value(CRevSettingNames.SchemaProjectId);
            }

            return value;
            
        }

        /// <summary>
        /// Example: a saved, non-workshared document with no stored id gets a new GUID,
        /// isNewProjectId set to true, and its PathName as the path. The new id is only kept if
        /// saveTo later writes it.
        /// </summary>
        public static CRevSchematicLinkProject fetchProjectData(Document doc)
        {
            CRevSchematicLinkProject project = null;
            String projectId = null;
            string projectPath = null;

            projectPath = null;

            ModelPath cloudModelPath = null;

            project = new CRevSchematicLinkProject();

            projectId = CRevDocumentLinkData.fetchProjectId(doc);
            // An empty stored value is handled the same as a missing one, so a new id is made.
            if (String.IsNullOrEmpty(projectId))
            {
                //Create new guid
                Guid guid = Guid.NewGuid();
                projectId = guid.ToString();
                project.isNewProjectId = true;
            }
            project.id = projectId;

            //Fetch project path
            projectPath = null;
            // A workshared document is identified by its central model path, so every local copy
            // reports the same path; otherwise the local file path is used.
            cloudModelPath = doc.GetWorksharingCentralModelPathSafe();
            if (cloudModelPath != null)
            {
                projectPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(cloudModelPath);
            }
            else
            {
                projectPath = doc.PathName;
            }
            // An unsaved document has an empty PathName and ends up here, which stops the link
            // before anything is written.
            if (String.IsNullOrEmpty(projectPath))
                throw new ERevFilePathNotAvailableException("Empty file path");

            project.path = projectPath;
            project.isExternal = false;

            return project;
            
        }

        

        #region Override

        /// <summary>
        /// Create the link on the target element and save project data to its document.
        /// </summary>
        public override bool saveTo(bool useTransaction)
        {
            Autodesk.Revit.DB.Transaction trans = null;

            CRevElementSettings settings;
            DataStorage dataElem;

            dataElem = null;
            settings = null;

            bool ret = false;

            // The using block disposes the transaction even when useTransaction is false and it
            // was never started.
            using (trans = new Transaction(this.targetElement.Document, CRevString.localStr(Welvidor.BelviLix.ELanguageMapping.eRendDlgTitle, "Schematic link created")))
            {
                // When false, the caller must already have a transaction open on this document,
                // because every write below modifies it.
                if (useTransaction)
                    trans.Start();

                //Clear selection in target doc
                var ui = new UIDocument(this.targetElement.Document);
                if (ui != null)
                    ui.Selection.ClearSelection();

                CRevSchematicUtils.createLink(this.targetElement, this.linkId, this.partTypeId);

                //Store id of new project
                if (this.targetProjectData != null && this.targetProjectData.isNewProjectId)
                {
                    dataElem = DataStorage.Create(this.targetElement.Document);
                    dataElem.Name = DataStorageNames.SchemaProjectId;

                    settings = new CRevElementSettings(dataElem);

                    //set project id
                    settings.setValue(CRevSettingNames.SchemaProjectId, this.targetProjectData.id);
                    // saveWithoutCommit relies on the transaction started here or by the caller.
                    settings.saveWithoutCommit();
                }

                if (this.sourceProjectData != null)
                {
                    // Records the other side's project in this document so the link id's project
                    // part can be resolved later.
                    this.sourceProjectData.saveProjectMappingTableTo(this.targetElement.Document);
                }


                if (useTransaction)
                    trans.Commit();

                ret = true;

                GC.KeepAlive(this);
            }

            return ret;
        }

        #endregion
    }
}
