using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A stored group of elements (schematic symbols or devices) with a name and a part class.
    /// </summary>
    public class ElementGroup : ICloneable
    {
        public ElementGroup()
        {
            DeviceList = new List<ElementGroupItem>();
        }

        public ElementGroup(Guid id) : this()
        {
            Id = id;
        }

        [XmlAttribute(AttributeName = "Id")]
        public Guid Id { get; set; }

        public string Name { get; set; }

        public int PartClassId { get; set; }

        [XmlArray(ElementName = "DeviceList", IsNullable = false)]
        public List<ElementGroupItem> DeviceList { get; set; }

        public bool DeviceExists(string elementUniqId)
        {
            if (string.IsNullOrEmpty(elementUniqId))
                return false;
            return DeviceList.Exists(dev => string.Equals(dev.UniqueId, elementUniqId, StringComparison.Ordinal));
        }

        public void AddDevice(string elementUniqId)
        {
            DeviceList.Add(new ElementGroupItem(elementUniqId));
        }

        /// <summary>
        /// Removes the element's entry if the group has one.
        /// </summary>
        public void RemoveDevice(string elementUniqId)
        {
            DeviceList.RemoveAll(dev => string.Equals(dev.UniqueId, elementUniqId, StringComparison.Ordinal));
        }

        /// <summary>
        /// The new list holds the same items.
        /// </summary>
        public object Clone()
        {
            return new ElementGroup(Id)
            {
                Name = Name,
                PartClassId = PartClassId,
                DeviceList = new List<ElementGroupItem>(DeviceList)
            };
        }
    }
}
