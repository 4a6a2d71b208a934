using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.ApplicationServices;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// One linked design document as stored in a document's project mapping table, serialized as a
    /// Project element.
    /// </summary>
    public class CRevSchematicLinkProject
    {
        /// <summary>
        /// Empty strings rather than null, so serialized attributes and id comparisons never see
        /// null.
        /// </summary>
        public CRevSchematicLinkProject()
        {
            id = "";
            path = "";
            isExternal = false;
            isNewProjectId = false;
        }

        /// <summary>
        /// Get id
        /// </summary>
        /// <returns>id string</returns>
        [XmlAttribute(AttributeName = "Id")]
        public string id { get; set; }

        /// <summary>
        /// Get path
        /// </summary>
        /// <returns>path string</returns>
        [XmlAttribute(AttributeName = "Path")]
        public string path { get; set; }

        /// <summary>
        /// Get isExternal status
        /// </summary>
        /// <returns>true if element is external, false if not</returns>
        [XmlAttribute(AttributeName = "IsExternal")]
        public bool isExternal { get; set; }

        /// <summary>
        /// Get isNewProjectId status
        /// </summary>
        /// <returns>true if element project id is new, false if not</returns>
        [XmlIgnore]
        public bool isNewProjectId { get; set; }

        /// <summary>
        /// Records this project in the mapping table of the given document, creating the table
        /// storage on first use. Writes without committing, so the caller must have a transaction
        /// open on that document.
        /// </summary>
        public void saveProjectMappingTableTo(Document doc)
        {
            CRevElementSettings settings = null;
            CRevSchematicLinkProjects projects = null;

            //Get table
            DataStorage dataElem = ElementIter.DataStorageByName(doc, CRevElementSettings.schemaId(), DataStorageNames.SchemaProjectMappingTable);

            projects = null;
            settings = null;

            bool updateProject = false;

            // First link into this document: the table storage is created here and the list starts
            // empty.
            if (dataElem == null)
            {
                //Create new data storage elem & settings
                dataElem = DataStorage.Create(doc);
                dataElem.Name = DataStorageNames.SchemaProjectMappingTable;

                projects = new CRevSchematicLinkProjects();
                settings = new CRevElementSettings(dataElem);
            }
            else
            {
                //Get existing data storage
                string xml = null;

                settings = new CRevElementSettings(dataElem);
                xml = settings.value(CRevSettingNames.SchemaLinkedProjects);
                projects = CRevSchematicLinkProjects.FromXmlString<CRevSchematicLinkProjects>(xml);

                //check if project exists, update path, and mark it to be updated
                foreach (var project in projects.projects)
                {
                    // Matching is by id only, so a moved or renamed project updates its existing
                    // entry instead of adding a duplicate.
                    if(project.id == this.id)
                    {
                        //Element is not changed
                        if (project.path == this.path)
                            return;
                        //Element needs to be updated
                        project.path = this.path;
                        // Set only when the path differs; an identical id and path returns early
                        // above, leaving the storage untouched.
                        updateProject = true;
                    }
                }

            }

            //Save project settings
            if (settings != null)
            {
                //data not exists, so insert data to list of projects
                if (!updateProject)
                    projects.projects.Add(this);


                //Save whole projects
                string xmlStr = null;
                //Convert list of projects to xml string and save it
                projects.SaveToString(out xmlStr);

                // The whole list is written back as one XML value, replacing the previous table.
                settings.setValue(CRevSettingNames.SchemaLinkedProjects, xmlStr);
                settings.saveWithoutCommit();
            }
        }
    }

    //Keep list of schematic projects
    [XmlRoot(ElementName="SchematicLink")]
    public class CRevSchematicLinkProjects : SerializeXmlBase
    {
        /// <summary>
        /// Starts with an empty list so a new table can be added to without a null check.
        /// </summary>
        public CRevSchematicLinkProjects()
        {
            projects = new List<CRevSchematicLinkProject>();
        }

        [XmlElement(ElementName="Project")]
        public List<CRevSchematicLinkProject> projects { get; set; }
    }


}
