using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.RevitAPI.Communication;
using BelviLix;
using Ionic.Zip;
using System.Runtime.InteropServices;
using System.Linq;

namespace Welvidor.BelviLix
{
    /*
      This class handles the classification in the case of UFS import
    */
    public partial class CRevClassificationHandler
    {
        /// <summary>
        /// Ids for the additional property options; ap_none is zero so an unset value means no
        /// option.
        /// </summary>
        public enum AdditionalPropsId
        {
            ap_none = 0,
            ap_sharedParams,
            ap_IFCClassif,
            ap_classification,
            ap_ETIMClassif,
            ap_updateAll,
            // Flags of the classification shared parameters that updateClassificationParameters writes
            ClassificationName = 8,
            ClassificationListOrContainer = 16
        }

        /// <summary> Includes additional error codes what the classification selection may return. 
        /// They should not be included in the main list CRevErrorCodes. </summary>
        public enum AdditionalErrorCodes
        {
            /// <summary>
            /// Zero means no extra error, matching the default of the enum.
            /// </summary>
            None = 0,
            NoActiveClassification
        }

        /*
    Public methods
  */

        /// <summary>Checks and imports the classification</summary>
        /// <param name="prj">Data structure that includes the imported paths</param>
        /// <param name="cClassic">Data structure that holds the Classification data</param>
        /// <returns>true if the classification is changed, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool importClassification(CMrvProject* prj, CMrvClassification* cClassic)
        {
            // Scope 0 is the ordinary product classification import; importSystemClassification
            // passes scope 1 through the same path.
            int scope = 0;
            return importClassification(prj, cClassic, scope);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool importSystemClassification(CMrvProject* prj, CMrvClassification* cClassic)
        {
            int scope = 1;
            return importClassification(prj, cClassic, scope);
        }

        /// <summary>
        /// Deserializes the part classification data from the XML
        /// </summary>
        /// <param name="xml">XML data</param>
        /// <param name="classification">Part classification structure</param>
        public static unsafe void classificationDeserialization(CWsz* xml, CMrvClassification* classification)
        {
            // Deserialization is handed to the classification manager; this method adds no checks
            // of its own.
            CRevClassificationMngr.classificationDeserialization(xml, classification);
        }

        /// <summary> Opens the Classification selection tool </summary>
        /// <param name="rDocument">RevitDocument</param>
        /// <param name="categoryOrPcId">partclass id or category id</param>
        /// <param name="isMultiple">single or multiple selection</param>
        /// <param name="classificationGuid"> part classification guid </param>
        /// <param name="isSame">Same for all elements / Default for all,
        /// if true the classification is set for all elements,
        /// else the selected classification is set as default for the product group only</param>
        /// <param name="errorCode">AdditionalErrorCodes enums</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool selectNationalClassification(CRevDocument rDocument, int categoryOrPcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, ref string classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame, out CRevClassificationHandler.AdditionalErrorCodes errorCode)
        {
            // The first argument 0 selects the national classification kind; the dataset project
            // of the document is passed in place of the document itself.
            return selectClassification(0, rDocument.datasetProject(), categoryOrPcId, isMultiple, ref classificationGuid, isSame, out errorCode);
        }

        /// <summary> Opens the Classification selection tool </summary>
        /// <param name="rDocument">RevitDocument</param>
        /// <param name="categoryOrPcId">partclass id or category id</param>
        /// <param name="isMultiple">single or multiple selection</param>
        /// <param name="classificationGuid"> part classification guid </param>
        /// <param name="isSame">Same for all elements / Default for all,
        /// if true the classification is set for all elements,
        /// else the selected classification is set as default for the product group only</param>
        /// <param name="errorCode">AdditionalErrorCodes enums</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool selectNationalClassification(CRevDocument rDocument, CQpd.partClassId categoryOrPcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, ref string classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame, out CRevClassificationHandler.AdditionalErrorCodes errorCode)
        {
            // The enum overload only casts the part class id to int and forwards the call, so both
            // overloads behave the same.
            return selectNationalClassification(rDocument, (int)categoryOrPcId, isMultiple, ref classificationGuid, isSame, out errorCode);
        }


        /// <summary>Opens the Classification selection tool</summary>
        /// <param name="pcId">part class id if single selection</param>
        /// <param name="isMultiple">single or multiple selection</param>
        /// <param name="classification">input and output classification data</param>
        /// <param name="classificationGuid">input and output classification guid</param>
        /// <param name="isSame">Same for all elements / Default for all, if true the classification is set for all elements, else the selected classification is set as default for the product group only</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool selectNationalClassification(CQpd.partClassId pcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, CMrvClassification* classification, CWsz* classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame)
        {
            // This pointer-based overload writes the selection straight into the native
            // classification and guid buffers; no error code is reported back.
            return selectClassification(0, (int)pcId, isMultiple, classification, classificationGuid, isSame);
        }

        /// <summary>Opens the Classification selection tool</summary>
        /// <param name="rDocument">RevitDocument</param>
        /// <param name="categoryOrPcId">partclass id or category id</param>
        /// <param name="isMultiple">single or multiple selection</param>
        /// <param name="classificationGuid">part classification guid</param>
        /// <param name="isSame">Same for all elements / Default for all, if true the classification is set for all elements, else the selected classification is set as default for the product group only</param>
        /// <param name="errorCode">AdditionalErrorCodes enums</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool selectClassification(CRevDocument rDocument, int categoryOrPcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, ref string classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame, out CRevClassificationHandler.AdditionalErrorCodes errorCode)
        {
            // This generic entry point always forwards to the national selection with the same
            // arguments, so the result and the error code come unchanged from there.
            return selectNationalClassification(rDocument, categoryOrPcId, isMultiple, ref classificationGuid, isSame, out errorCode);
        }
    }

}
