using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevFamilyLoader
    {
        /// <summary>True when the family file name is given and the file is there.</summary>
        private static bool familyExists(string rfaFileName)
        {
            return !string.IsNullOrEmpty(rfaFileName) && System.IO.File.Exists(rfaFileName);
        }

        /// <summary>Loads the opened family document into the project and closes it; the family, or null.</summary>
        private Family loadFamilyDocumentToProject(CRevFamilyDocument familyDocument)
        {
            return familyDocument.loadToProjectAndClose(System.IO.Path.GetFileName(m_revFamilySymbol.rfaFileName));
        }
    }
}
