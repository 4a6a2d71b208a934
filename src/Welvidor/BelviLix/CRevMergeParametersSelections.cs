/*
 * XML-serializable selection record holding an integer range plus separate lists of level and
 * configuration items. The constructor seeds the inherited Format value. The two lookup methods
 * each scan one list in order and return the first entry whose Id matches the given id exactly.
 */
using System;
using System.Collections.Generic;
using Welvidor.BelviLix.Common.Data.Serialization.Selection;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    [XmlRoot("MergeParametersSelections")]
    public partial class CRevMergeParametersSelections : SelectionBase
    {
        public CRevMergeParametersSelections()
        {
            // XmlSerializer runs this parameterless constructor before it fills members, so
            // deserialized objects also start with this value.
            Format = "210";
        }

        [XmlElement("Range")]
        public int range { get; set; }
        /// <summary>
        /// Each item is read and written as its own repeated Level element with no wrapper element;
        /// when no Level elements are read the list can stay null, which findLevelItem allows for.
        /// </summary>
        [XmlElement("Level", IsNullable = false)]
        public List<SelectionItem> levels { get; set; }
        [XmlElement("Configuration", IsNullable = false)]
        public List<SelectionItem> configurations { get; set; }

        /// <summary>
        /// Comparison is ordinal, so it is case-sensitive: with ids "A" and "a", asking for "a"
        /// returns the second. Null entries are skipped. A null list or no match gives null.
        /// </summary>
        public SelectionItem findConfigurationItem(string id)
        {
            SelectionItem item = null;
            if (configurations == null)
                return null;
            foreach (SelectionItem each in configurations)
            {
                item = each;
                if (item != null && string.Equals(item.Id, id, StringComparison.Ordinal))
                    return item;
            }
            return null;
        }
        /// <summary>
        /// Same scan as findConfigurationItem, over the level list.
        /// </summary>
        public SelectionItem findLevelItem(string id)
        {
            SelectionItem item = null;
            if (levels == null)
                return null;
            foreach (SelectionItem each in levels)
            {
                item = each;
                if (item != null && string.Equals(item.Id, id, StringComparison.Ordinal))
                    return item;
            }
            return null;
        }
    }
}
