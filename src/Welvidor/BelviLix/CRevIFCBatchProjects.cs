/*
 * Maps the XML root element IFCBatchExport, whose Project child elements are read straight into
 * the projects list. Because the list uses XmlElement and not XmlArray, the elements sit directly
 * under the root with no wrapper. The constructor leaves m_projects unset, so projects is null
 * until the serializer or a setter fills it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Exceptions;

namespace Welvidor.BelviLix
{
    /// <summary>
	/// CRevIFCBatchProjects represents a serialized data structured to be used in batch IFC exports
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "IFCBatchExport")]
    public class CRevIFCBatchProjects : CRevSerializeXmlBase
    {
        private List<CRevIFCBatchProject> m_projects;

        public CRevIFCBatchProjects()
        {

        }

        [System.Xml.Serialization.XmlElement(ElementName = "Project")]
        public List<CRevIFCBatchProject> projects
        {
            get
            {
                return m_projects;
            }
            set
            {
                m_projects = value;
            }
        }
    }
}
