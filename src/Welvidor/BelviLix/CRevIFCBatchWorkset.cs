/*
 * Describes one workset of a batch project. Its name and id come from XML attributes, while the
 * open flag is kept only in memory. The defaults are empty strings and false, so a Workset element
 * without attributes still yields a usable object.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// CRevIFCBatchWorkset class serialized to XML
    /// </summary>
	public class CRevIFCBatchWorkset
    {
        private string m_name;
        private string m_id;
        private bool m_isOpen;

        public CRevIFCBatchWorkset()
        {                     
            name = "";
            id = "";            
            isOpen = false;
        }
		                                   
        /// <summary>
        /// This is the value findWorkset matches against, exactly and with case.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Name")]
        public string name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// The id stays the raw attribute string; nothing here parses or checks it.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Id")]
        public string id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        /// <summary>
        /// This is needed when we are reseting original isOpen bools if cloud is used 
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool isOpen
        {
            get
            {
                return m_isOpen;
            }
            set
            {
                m_isOpen = value;
            }
        }
    }
}
