using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Project;
using System;
using System.IO;
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevDatasetUtils
    {
        /// <summary>
        /// Shared across all documents in the session, as it is static.
        /// </summary>
        public static string disconnectedDatasetPath = "";

        /// <summary>
        /// Read belvilix dataset from the project and return it in memory stream
        /// </summary>
        /// <param name="doc">Project document</param>
        /// <param name="ms">Returned memory stream</param>
        /// <returns>True if dataset exists and data written to memory stream, false otherwise</returns>
        public unsafe static Boolean writeDatasetToMemoryStream(Autodesk.Revit.DB.Document doc, ref MemoryStream ms)
        {
            CRevDocument rDoc = null;

            rDoc = Welvidor.BelviLix.CRevDocument.get(doc);

            return writeDatasetToMemoryStream(rDoc.datasetProject(), ref ms);
        }

        /// <summary>
        /// Read belvilix dataset from the project and return it as base 64 string 
        /// </summary>
        /// <param name="prj">Dataset project</param>
        /// <param name="base64Str">Base 64 string</param>
        /// <returns>True if dataset exists and successfully converted to base 64 string, false otherwise</returns>
        public unsafe static Boolean writeDatasetToBase64(CMrvProject* prj,
            ref String base64Str)
        {
            Boolean ret = false;

            MemoryStream ms = null;
            ms = null;
            ret = CRevDatasetUtils.writeDatasetToMemoryStream(prj, ref ms);
            // A true result with no stream still counts as failure.
            if (ret && ms != null)
            {
                base64Str = Convert.ToBase64String(ms.ToArray());
                // Empty output, for example from an empty stream, is reported as failure.
                ret = String.IsNullOrEmpty(base64Str) == false;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// File-based references create a file dataset from the reference identifier; any other
        /// reference creates one in the other store, with no identifier.
        /// </summary>
        public static Boolean createNewDataset(IntPtr hwnd, 
            Autodesk.Revit.DB.Document doc, 
            DatasetReference dsref)
        {
            Boolean ret;

            if (dsref.IsFileBased)
            {
                ret = createNewFileDataset(hwnd, doc, dsref.Identifier);
            }
            else
            {
                ret = createNewESDataset(hwnd, doc);
            }

            return ret;
        }

        /// <summary>
        /// Refresh dataset.
        /// Reads data again from already attached and connected dataset file/tenant
        /// </summary>
        public unsafe static Boolean refreshDataset(CRevDocument rdoc)
        {
            CRevDatasetSource rsrc = null;

            rsrc = rdoc.datasetSource();
            if (rsrc.datasetReference.IsConnected == false)
            {
                return false; // Currently disconnected
            }

            return rsrc.readInto(rdoc.datasetProject());
        }
    }
}
