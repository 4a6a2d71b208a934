/*
 * Builds the choice for selecting a dataset. The source is either a path in DatasetPath or one of
 * the open non-family Revit documents whose dataset is connected and not file-based. The
 * constructor collects those documents into Documents and turns ExternalFile on only when none
 * qualify. ValidateContent then checks whichever source ExternalFile points to.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Data;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;
using Welvidor.BelviLix.Common.Project;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Select a dataset: an external dataset file, or the dataset of another open project
    /// (Documents, each item's Model its DatasetReference).
    /// </summary>
    public class CRevDatasetSelectVM : CRevDatasetManagementContentVM
    {
        public CRevDatasetSelectVM(string buttonText, string path) : base(DatasetOperationType.Select)
        {
            DatasetPath = new CRevBrowseEditAndButtonVM(buttonText) { TextField = path };
            List<SimpleItemVM> documents = new List<SimpleItemVM>();
            // Any link of this chain may be null; the loop then runs over an empty sequence and
            // the list stays empty.
            foreach (Document doc in GalbeFenModule.activeAddIn?.UIApp?.Application?.Documents?.Cast<Document>() ?? Enumerable.Empty<Document>())
            {
                if (doc.IsFamilyDocument)
                    continue;
                DatasetDocumentReference reference = new DatasetDocumentReference(doc);
                if (reference.IsConnected && !reference.IsFileBased)
                    documents.Add(new SimpleItemVM(doc.Title) { Model = new DatasetReference(false, doc.PathName) });
            }
            Documents = new ListCollectionView(documents);
            // With no qualifying document, the external-file option is preselected instead of an
            // empty list.
            ExternalFile = documents.Count == 0;
        }

        public CRevBrowseEditAndButtonVM DatasetPath { get; }

        public ListCollectionView Documents { get; }

        public bool ExternalFile
        {
            get { return PropertyValue(() => ExternalFile); }
            set { SetPropertyValue(() => ExternalFile, value); }
        }

        public override bool ValidateContent()
        {
            // An external path must exist on disk; otherwise Documents needs a current item.
            return ExternalFile ? File.Exists(DatasetPath.TextField) : Documents.CurrentItem != null;
        }
    }
}
