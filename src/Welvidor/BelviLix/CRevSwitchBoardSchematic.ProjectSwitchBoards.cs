/*
 * Gathers the panel names of a document's electrical equipment instances, each name once even when
 * several instances share it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSwitchBoardSchematic
    {
        /// <summary>
        /// The panel names of the switchboards (electrical equipment) in the document.
        /// </summary>
        public static List<string> getProjectSwitchBoards(Document doc)
        {
            // An instance without a panel name parameter gives null, and null or empty names are
            // dropped; Distinct compares names case-sensitively.
            return new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ElectricalEquipment).WhereElementIsNotElementType().ToElements()
                .Select(e => e.get_Parameter(BuiltInParameter.RBS_ELEC_PANEL_NAME)?.AsString())
                .Where(name => !string.IsNullOrEmpty(name)).Distinct().ToList();
        }
    }
}
