using System;
using System.IO;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Project;

namespace Welvidor.BelviLix
{
    public partial class CRevDatasetUtils
    {
        /// <summary>The project's dataset in a memory stream; false when the project holds none.</summary>
        public unsafe static Boolean writeDatasetToMemoryStream(CMrvProject* prj, ref MemoryStream ms)
        {
            byte[] content = MrvNative.writeDataset(prj);
            if (content == null)
                return false;
            ms = new MemoryStream(content);
            return true;
        }

        /// <summary>
        /// Writes the document's current dataset (empty when it has none) to a new dataset file,
        /// attaches the document to it and reads it back.
        /// </summary>
        static unsafe Boolean createNewFileDataset(IntPtr hwnd, Document doc, string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            CRevDocument rdoc = CRevDocument.get(doc);
            File.WriteAllBytes(path, MrvNative.writeDataset(rdoc.datasetProject()) ?? new byte[0]);
            return attach(doc, rdoc, new DatasetReference(true, path));
        }

        /// <summary>Attaches the document to a new dataset kept in the document itself.</summary>
        static Boolean createNewESDataset(IntPtr hwnd, Document doc)
        {
            return attach(doc, CRevDocument.get(doc), new DatasetReference(false, doc.ProjectInformation.UniqueId));
        }

        private static unsafe Boolean attach(Document doc, CRevDocument rdoc, DatasetReference reference)
        {
            CRevDatasetSource source = rdoc.datasetSource();
            using (Transaction t = doc.IsModifiable ? null : new Transaction(doc, "Dataset"))
            {
                t?.Start();
                source.datasetReference.Attach(reference);
                t?.Commit();
            }
            return source.readInto(rdoc.datasetProject());
        }
    }
}
