using System.IO;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// The dataset reference a project document holds in its settings: a dataset file (its path
    /// under DatasetFileSetting) or the dataset kept in the document (DatasetConnectedSetting "1").
    /// Init reads it again.
    /// </summary>
    public class DatasetDocumentReference : DatasetReference
    {
        public const string DatasetFileSetting = "DatasetFile";
        public const string DatasetConnectedSetting = "DatasetConnected";

        public DatasetDocumentReference(Document doc) : base(false, string.Empty)
        {
            ProjectDocument = doc;
            Init();
        }

        public Document ProjectDocument { get; }

        /// <summary>A dataset is attached and reachable (a file reference only while the file exists).</summary>
        public bool IsConnected { get; private set; }

        public void Init()
        {
            CRevElementSettings settings = CRevDocument.get(ProjectDocument)?.settings;
            string file = settings?.value(DatasetFileSetting);
            IsFileBased = !string.IsNullOrEmpty(file);
            Identifier = file ?? string.Empty;
            IsConnected = IsFileBased ? File.Exists(file) : settings?.value(DatasetConnectedSetting) == "1";
        }
    }
}
