using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// An element in a stored element group. Only the unique id is stored; the rest is refreshed
    /// from the element at run time (CRevGroupManager.updateChangingDeviceData).
    /// </summary>
    [XmlType(TypeName = "Device")]
    public class ElementGroupItem
    {
        public ElementGroupItem()
        {
        }

        public ElementGroupItem(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        [XmlAttribute(AttributeName = "UniqueId")]
        public string UniqueId { get; set; }

        [XmlIgnore]
        public long ElementId { get; set; }

        [XmlIgnore]
        public string ElementName { get; set; }

        [XmlIgnore]
        public string FamilyName { get; set; }

        [XmlIgnore]
        public bool IsLinked { get; set; }
    }
}
