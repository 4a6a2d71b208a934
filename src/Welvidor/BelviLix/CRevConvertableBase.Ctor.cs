using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevConvertableBase
    {
        /// <summary>
        /// Reads the version the document was last saved with by the program (none: version 0,
        /// and the document is not the program's). A family document cannot be converted.
        /// </summary>
        protected unsafe CRevConvertableBase(Document projectDocument)
        {
            m_rDocument = projectDocument;
            m_warnings = new List<string>();
            m_conversionResult = new CRevOperationResult();
            m_status = projectDocument.IsFamilyDocument ? CRevConversionError.ErrFamilyDocument : CRevConversionError.Success;
            string savedVersion = CRevDocument.get(projectDocument).versionSaved;
            m_isMagiDocument = !string.IsNullOrEmpty(savedVersion);
            m_version = VersionNative.fromString(savedVersion);
        }

        /// <summary>
        /// The first of a converter's steps, given as year and version pairs in order, that is
        /// newer than the given version (sub-revision ignored); null once no step is left. The
        /// caller owns the version returned.
        /// </summary>
        protected static unsafe CMrvVersionInfo* nextStepVersion(CMrvVersionInfo* from, params int[] yearAndVersion)
        {
            for (int i = 0; i + 1 < yearAndVersion.Length; i += 2)
            {
                CMrvVersionInfo* step = VersionNative.fromString(yearAndVersion[i] + "." + yearAndVersion[i + 1]);
                if (from == null || !from->cmpIgnoreSub(step))
                    return step;
                NativeModule.deleteVersionInfo(step, 1u);
            }
            return null;
        }
    }
}
