using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The element groups stored in a document under one storage name (CRevGroupManager).
    /// </summary>
    [XmlRoot(ElementName = "ElementGroups")]
    public class ElementGroups : SerializeXmlBase
    {
        public ElementGroups()
        {
            GroupList = new List<ElementGroup>();
        }

        public ElementGroups(string app, string version) : base(app, version)
        {
            GroupList = new List<ElementGroup>();
        }

        [XmlArray(ElementName = "GroupList", IsNullable = false)]
        [XmlArrayItem(ElementName = "Group")]
        public List<ElementGroup> GroupList { get; set; }

        /// <summary>
        /// The group that holds the element, or null.
        /// </summary>
        public ElementGroup FindGroup(string elementUniqId)
        {
            return GroupList.Find(group => group.DeviceExists(elementUniqId));
        }
    }
}
