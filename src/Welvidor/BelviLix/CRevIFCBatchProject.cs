/*
 * Holds one project entry of the batch export definition, read from XML attributes and lists. A
 * local model is given by a file path; a cloud model is given by a region plus model and project
 * guids. Each entry also carries its worksets and configuration names. A project counts as cloud
 * only when both guid strings are non-empty. The cloud ModelPath is resolved lazily through
 * fetchCloudPath on the first read of cloudModelPath and then cached. printOutPath chooses the
 * text that identifies the project in logs.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// CRevIFCBatchProject represents a project of a batch IFC export serialized to XML
    /// </summary>
    public partial class CRevIFCBatchProject
    {			
        private string m_path;
        private string m_region;
        private string m_modelGuid;
        private string m_projectGuid;
        private List<CRevIFCBatchWorkset> m_worksets;
        private List<string> m_configurations;
        private ModelPath m_cloudPath;
        private string m_userVisibleCloudPath;

        /// <summary>
        /// Empty strings and lists instead of null let isCloudProject, printOutPath and findWorkset
        /// run on an entry that the XML did not fully fill in.
        /// </summary>
        public CRevIFCBatchProject()
        {
            path = "";
            region = "";
            modelGuid = "";
            projectGuid = "";
            m_cloudPath = null;
            m_userVisibleCloudPath = "";
            worksets = new List<CRevIFCBatchWorkset>();
            configurations = new List<string>();
        }

        private String getRevitCloudRegion()
        {
            // Matching uses a case-sensitive substring test. A region of us-west therefore does
            // not match US and falls through to the EMEA default, as does any value containing
            // neither US nor EMEA.
            if (region.Contains("US"))
            {
                return ModelPathUtils.CloudRegionUS;
            }
            else if (region.Contains("EMEA"))
            {
                return ModelPathUtils.CloudRegionEMEA;
            }
            // Default, though we should not get anything else
            return ModelPathUtils.CloudRegionEMEA;
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "Path")]
        public string path
        {
            get
            {
                return m_path;
            }
            set
            {
                m_path = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "Region")]
        public string region
        {
            get
            {
                return m_region;
            }
            set
            {
                m_region = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "ModelGuid")]
        public string modelGuid
        {
            get
            {
                return m_modelGuid;
            }
            set
            {
                m_modelGuid = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "ProjectGuid")]
        public string projectGuid
        {
            get
            {
                return m_projectGuid;
            }
            set
            {
                m_projectGuid = value;
            }
        }

        [System.Xml.Serialization.XmlArray(ElementName = "Worksets")]
        [System.Xml.Serialization.XmlArrayItem(ElementName = "Workset")]
        public List<CRevIFCBatchWorkset> worksets
        {
            get
            {
                return m_worksets;
            }
            set
            {
                m_worksets = value;
            }
        }

        [System.Xml.Serialization.XmlArray(ElementName = "Configurations")]
        [System.Xml.Serialization.XmlArrayItem(ElementName = "Configuration")]
        public List<string> configurations
        {
            get
            {
                return m_configurations;
            }
            set
            {
                m_configurations = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ModelPath cloudModelPath
        {
            get
            {
                // For a cloud project, a null field is fetched again on every read until a path is
                // cached. A local project always gets null.
                if (m_cloudPath == null && isCloudProject())
                {
                    fetchCloudPath();
                }

                return m_cloudPath;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string userVisibleCloudPath
        {
            get
            {
                ModelPath cloudPath = null;
                // Reading cloudModelPath first makes sure the lazy cloud fetch has run before
                // m_userVisibleCloudPath is returned.
                cloudPath = cloudModelPath;
                return m_userVisibleCloudPath;
            }
        }



        public bool isCloudProject()
        {
            // Both guids are required. A model guid with an empty project guid counts as a local
            // project, and its path is used.
            if (!String.IsNullOrEmpty(modelGuid) && !String.IsNullOrEmpty(projectGuid))
            {
                return true;
            }

            return false;
        }

        public string printOutPath()
        {
            if (isCloudProject())
            {
                // When no readable cloud path is available, the log text falls back to both guids
                // with localized labels.
                if (!String.IsNullOrEmpty(userVisibleCloudPath))
                {
                    return userVisibleCloudPath;
                }
                else
                {
                    return CRevString.localStr(44956, "Model guid") + ": " + modelGuid + " " +
                    CRevString.localStr(44958, "Project guid") + ": " + projectGuid;
                }
            }
            else
            {
                return path;
            }
        }

        /// <summary>
        /// Find a workset from project by workset name
        /// </summary>
        /// <param name="worksetName"></param>
        /// <returns>Is null if does not exist</returns>
        public CRevIFCBatchWorkset findWorkset(string worksetName)
        {
            CRevIFCBatchWorkset ifcWorkset = null;
            foreach (CRevIFCBatchWorkset ws in worksets)
            {
                ifcWorkset = ws;

                // Names are compared with ordinal, case-sensitive equality and the first match
                // wins, so duplicate names resolve to the earliest workset in the list.
                if (ifcWorkset.name.Equals(worksetName))
                {
                    return ifcWorkset;
                }
            }
            return null;
        }
    }
}
