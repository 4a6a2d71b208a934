using System.Collections.Generic;
using System.IO;

namespace Welvidor.BelviLix
{
    public partial class CRevInstallationCodeDataProvider
    {
        /// <summary>
        /// The installation codes the document's dataset has for wires (circuits); false when it
        /// has none.
        /// </summary>
        public virtual unsafe bool GetInstallationCodes(out List<string> installationCodes)
        {
            installationCodes = new List<string>();
            CQpdVariableSet* codes = MrvNative.installationCodes(CRevDocument.get(m_document).datasetProject(), CMrvVariableData.groupFlag.WireGroup);
            for (int i = 0; i < codes->GetSize<string>(); i++)
                installationCodes.Add(codes->GetAt<string>(i));
            codes->Dispose();
            return installationCodes.Count > 0;
        }

        /// <summary>
        /// The installation code map file, EcodialInstallationCodeMap.xml in the data folder; an
        /// error message (empty when the file is there).
        /// </summary>
        public virtual unsafe string GetInstallationCodeMapXMLFilePath(out string xmlFilePath)
        {
            xmlFilePath = Path.Combine(new string(NativeModule.getDataPath()), "EcodialInstallationCodeMap.xml");
            return File.Exists(xmlFilePath) ? string.Empty : "Installation code map not found: " + xmlFilePath;
        }

        /// <summary>
        /// The installation method and reference method the dataset sets for the code; false
        /// when it sets none. isDefaulted is cleared when one is found.
        /// </summary>
        private unsafe bool getActiveInstallationMethodsFromDataset(string installationCode, int conductorArrangement, ref string methodNumber, ref string referenceMethod, ref bool isDefaulted, ref bool retVal)
        {
            string method;
            string reference;
            if (string.IsNullOrEmpty(installationCode)
                || !MrvNative.activeInstallationMethod(CRevDocument.get(m_document).datasetProject(), installationCode, conductorArrangement, out method, out reference))
                return false;
            methodNumber = method;
            referenceMethod = reference;
            isDefaulted = false;
            retVal = !string.IsNullOrEmpty(method) && !string.IsNullOrEmpty(reference);
            return true;
        }
    }
}
