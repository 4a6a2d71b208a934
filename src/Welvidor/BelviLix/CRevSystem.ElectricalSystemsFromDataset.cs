/*
 * Reads the systems of the document's engine dataset and keeps those in the electrical group.
 * Feeders are appended to one caller's list and all other electrical systems to the other, each as
 * a CRevSystemData. Neither list is cleared first.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        /// <summary>
        /// The electrical systems of the document's dataset, feeders apart from the others.
        /// </summary>
        public static unsafe void getElectricalSystemsFromDataset(Document document, List<CRevSystemData> systems, List<CRevSystemData> feeders)
        {
            CMrvSystemArray* array = NativeMethods.projectSystems(CRevDocument.get(document).datasetProject());
            // When the dataset has no system array, both lists are left unchanged.
            if (array == null)
                return;
            for (int i = 0; i < array->GetSize(); i++)
            {
                CMrvSystem* system = array->GetAt(i);
                // Null entries and systems of any other group, such as data and telecom, are
                // skipped.
                if (system == null || NativeModule.systemGroup(system) != CMrvSystem.systemGroupId.ELECTRICAL)
                    continue;
                if (NativeMethods.isFeederSystem(system))
                    feeders.Add(new CRevSystemData(system));
                else
                    systems.Add(new CRevSystemData(system));
            }
        }
    }
}
