using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    public partial class CRevClassificationHandler
    {
        /// <summary>
        /// Takes the imported classification into the project: the national one for scope 0, the
        /// electrical system one for scope 1. True when the project's classification changed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static unsafe bool importClassification(CMrvProject* prj, CMrvClassification* cClassic, int scope)
        {
            if (prj == null || cClassic == null)
                return false;
            string xml = cClassic->xml();
            CMrvClassification* current = prj->classification(scope == 0 ? 0 : 2);
            if (string.IsNullOrEmpty(xml) || xml == current->xml())
                return false;
            current->setXml(xml);
            return true;
        }

        /// <summary>
        /// Opens the selection tool on the project's classification of the kind (0 national, 2
        /// electrical system); NoActiveClassification when the project has none.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool selectClassification(int classificationType, CMrvProject* prj, int categoryOrPcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, ref string classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame, out AdditionalErrorCodes errorCode)
        {
            errorCode = AdditionalErrorCodes.None;
            CMrvClassification* classification = prj->classification(classificationType);
            if (string.IsNullOrEmpty(classification->xml()))
            {
                errorCode = AdditionalErrorCodes.NoActiveClassification;
                return false;
            }
            CWsz* guid = CWsz.Create(classificationGuid ?? string.Empty);
            if (!selectClassification(classificationType, categoryOrPcId, isMultiple, classification, guid, isSame))
                return false;
            classificationGuid = guid->ToString();
            return true;
        }
    }
}
