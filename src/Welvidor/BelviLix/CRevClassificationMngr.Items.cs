using System.Linq;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    public partial class CRevClassificationMngr
    {
        /// <summary>
        /// The classification's entry with the guid, when the classification holds it (and, for a
        /// part class other than 0, maps that part class); null otherwise.
        /// </summary>
        public unsafe static CMrvClassificationItem* getClassificationItem(CMrvClassification* activeClassification, CWsz* classificationGuid, int partClass)
        {
            if (activeClassification == null || classificationGuid == null)
                return null;
            string guid = classificationGuid->ToString();
            ClassificationRoot root = SerializeXmlBase.FromXmlString<ClassificationRoot>(activeClassification->xml());
            if (root == null || string.IsNullOrEmpty(guid))
                return null;
            Classification item = root.AllItems().FirstOrDefault(c => c.Guid == guid);
            return item != null && (partClass == 0 || item.PartClasses.Contains(partClass)) ? activeClassification->item(guid) : null;
        }

        /// <summary>The entry as the project's national classification holds it.</summary>
        public unsafe static CMrvClassificationItem* getClassificationItem(CMrvProject* prj, CWsz* classificationGuid, int partClass)
        {
            return prj == null ? null : getClassificationItem(prj->classification(0), classificationGuid, partClass);
        }

        /// <summary>The property data of the classification entry; null when the entry is not found.</summary>
        public unsafe static MrvBOM.CBomPropertyArray* getClassificationPropertiesData(CMrvClassification* classification, CWsz* classificationGuid, int partClass)
        {
            CMrvClassificationItem* item = getClassificationItem(classification, classificationGuid, partClass);
            return item != null ? item->properties() : null;
        }
    }
}
