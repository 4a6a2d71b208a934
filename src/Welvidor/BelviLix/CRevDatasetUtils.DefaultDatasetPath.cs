using System.IO;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDatasetUtils
    {
        /// <summary>
        /// Where a new or selected dataset file is looked for first: the project file's folder,
        /// or null for a project not saved yet.
        /// </summary>
        public static string getDefaultDatasetPath(Document doc, ProjectInfo projectInfo)
        {
            if (doc == null || string.IsNullOrEmpty(doc.PathName))
                return null;
            return Path.GetDirectoryName(doc.PathName);
        }
    }
}
