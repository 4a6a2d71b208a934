using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSystemClassificationData
    {
        /// <summary>
        /// The classification values of the electrical system with the code: those an element of
        /// that system (its device system code) in the group already carries. False, with the
        /// values cleared, when no such element has them.
        /// </summary>
        public bool getElecSystemClassificationValues(Document doc, string systemCode, CMrvSystem.systemGroupId groupId)
        {
            resetData();
            if (doc == null || string.IsNullOrEmpty(systemCode))
                return false;
            foreach (Element e in new FilteredElementCollector(doc).WhereElementIsNotElementType())
            {
                string code = string.Empty;
                using (CElementParameters parameters = new CElementParameters(e))
                {
                    if (!parameters.tryGetValue<string>(CSharedParamId.MCd_DEVICE_SystemCode, ref code) || code != systemCode)
                        continue;
                }
                CRevElement rElem = new CRevElement(e);
                if (groupId == CMrvSystem.systemGroupId.ELECTRICAL && !rElem.isElectricalDevice())
                    continue;
                if (groupId == CMrvSystem.systemGroupId.DATATELE && !rElem.isDataDevice())
                    continue;
                if (getParamValues(rElem) && !string.IsNullOrEmpty(systemClassification))
                    return true;
            }
            resetData();
            return false;
        }

        /// <summary>
        /// The classification values of the system with the code among the systems (by name),
        /// taken from the document as for its group.
        /// </summary>
        public unsafe bool getElecSystemClassificationValues(CRevDocument doc, string systemCode, CMrvSystemArray* systems)
        {
            for (int i = 0; i < systems->GetSize(); i++)
            {
                CMrvSystem* system = systems->GetAt(i);
                if (system != null && system->name.ToString() == systemCode)
                    return getElecSystemClassificationValues(doc.document, systemCode, system->m_group);
            }
            resetData();
            return false;
        }
    }
}
