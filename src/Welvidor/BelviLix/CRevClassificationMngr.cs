
/*
 * Adds short overloads that forward to fuller overloads of getClassificationPropertiesData and
 * getClassificationItem. They either reduce an array of classifications to one classification or
 * pass 0 as the last argument.
 */
namespace Welvidor.BelviLix
{
    public partial class CRevClassificationMngr
    {
        public unsafe static MrvBOM.CBomPropertyArray* getClassificationPropertiesData(CMrvClassificationArray* classifications, CWsz* classificationGuid, int partClass)
        {
            MrvBOM.CBomPropertyArray* result;
            // Module1.bdci turns the array into a single classification. That result is passed on
            // with the guid and part class unchanged.
            CMrvClassification* item = Module1.bdci(classifications);
            result = getClassificationPropertiesData(item, classificationGuid, partClass);
            return result;
        }

        public unsafe static CMrvClassificationItem* getClassificationItem(CMrvClassification* activeClassification, CWsz* classificationGuid)
        {
            CMrvClassificationItem* result = getClassificationItem(activeClassification, classificationGuid, 0);
            return result;
        }

        public unsafe static CMrvClassificationItem* getClassificationItem(CMrvProject* prj, CWsz* classificationGuid)
        {
            CMrvClassificationItem* result = getClassificationItem(prj, classificationGuid, 0);
            return result;
        }
    }
}
