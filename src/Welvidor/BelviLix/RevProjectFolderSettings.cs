/*
 * Describes project folder overrides as XML-serializable data. A root settings object holds a list
 * of items, each pairing a folder id with an override flag and a folder path, and items are looked
 * up by folder id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Welvidor;

namespace Welvidor.BelviLix
{
    public class CRevProjectFolderItem 
    {
        /// <summary>
        /// The folder is kept only when the override flag is true; otherwise it is stored as an
        /// empty string.
        /// </summary>
        public CRevProjectFolderItem(int id, bool isProjectOverride, string folder) 
        {
            this.id = id;
            this.isProjectOverride = isProjectOverride;
            if (true == this.isProjectOverride)
            {
                this.folder = folder;
            }
            else 
            {
                this.folder = string.Empty;
            }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create items when reading them
        /// back.
        /// </summary>
        public CRevProjectFolderItem() 
        {}

        [XmlAttribute(AttributeName = "Id")]
        public int id { get; set; }

        [XmlAttribute(AttributeName = "inUse")]
        public bool isProjectOverride { get; set; }

        [XmlAttribute(AttributeName = "folder")]
        public string folder { get; set; }
    }

    [XmlRoot(ElementName = "ProjectFolderSettings")]
    public class CRevProjectFolderSettings : CRevSerializeXmlBase
    {
        public CRevProjectFolderSettings()
        {
            format = "162";
            items = new List<CRevProjectFolderItem>();
        }


        [XmlElement(ElementName = "Item", IsNullable = false)]
        public List<CRevProjectFolderItem> items { get; set; }


        /// <summary>
        /// Converts the enum to int, compares it with each item's id and returns the first match.
        /// Null entries are skipped, and null comes back when nothing matches or the list is null.
        /// </summary>
        public CRevProjectFolderItem itemById(ConfFolderId id) 
        {
            CRevProjectFolderItem item = null;
            if (items != null)
            {
                foreach (var i in items)
                {
                    item = i;
                    if ((item != null) && (Convert.ToInt32(id) == item.id))
                    {
                        GC.KeepAlive(this);
                        return item;
                    }
                }
            }
            return null;
        }
    }
}
