/*
 * Selection entries serialized to XML as Id and Name attributes. Two entries are equal only when
 * their Ids are equal; Name is ignored, and GetHashCode hashes the Id to match. SelectionItemTree
 * adds child entries, so selections can be nested as a tree.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization.Selection
{
    public class SelectionItem
    {
        public SelectionItem() 
        {
            // The parameterless constructor sets Id to "-1" and leaves Name null.
            Id = "-1";
        }

        public SelectionItem(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        [XmlAttribute(AttributeName = "Id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Any object that is not a SelectionItem is unequal. Because the cast accepts subclasses,
        /// a SelectionItem and a SelectionItemTree with the same Id are equal.
        /// </summary>
        public override bool Equals(object o)
        {
            SelectionItem other = o as SelectionItem;
            if (other == null) // not a subitem
                return false;
            return this.Id.Equals(other.Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

    }

    public class SelectionItemTree : SelectionItem
    {
        public SelectionItemTree()
            : base()
        {
            // Items is created in both constructors, so code that walks the tree can iterate it
            // without a null check.
            Items = new List<SelectionItemTree>();
        }
        public SelectionItemTree(string id, string name)
            : base(id, name)
        {
            Items = new List<SelectionItemTree>();

        }

        /// <summary>
        /// XmlElement on a list writes each child as a repeated "Items" element with no wrapping
        /// element.
        /// </summary>
        [XmlElement(ElementName = "Items")]
        public List<SelectionItemTree> Items { get; set; }
    }
}
