using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSwbSchematicSheets
    {
        /// <summary>
        /// The sheets assigned to the panel, in sheet number order: model sheets are those that
        /// carry the switchboard schematic, printouts those that do not. Unless
        /// includeSheetsWithoutRows, only sheets with circuit rows count.
        /// </summary>
        public static List<ViewSheet> getAllSheets(Document document, string panelName, CRevSwbSchematicSheetType sheetType, bool includeSheetsWithoutRows)
        {
            List<ViewSheet> sheets = new List<ViewSheet>();
            foreach (ElementId id in get_allSheetIds(document))
            {
                ViewSheet sheet = document.GetElement(id) as ViewSheet;
                if (sheet == null || !sheet.IsValidObject)
                    continue;

                string assignedPanel = string.Empty;
                CElementParameters.tryGetValue<string>(sheet, CSharedParamId.U319_PanelAssignment, ref assignedPanel);
                if (assignedPanel != panelName)
                    continue;

                bool isModelSheet = isSheetSwbSchema(sheet);
                if (isModelSheet != (sheetType == CRevSwbSchematicSheetType.Model))
                    continue;

                if (!includeSheetsWithoutRows && getDataRowsInSheet(sheet).Count == 0)
                    continue;

                sheets.Add(sheet);
            }
            return sheets.OrderBy(s => s.SheetNumber).ToList();
        }

        /// <summary>
        /// Empties a circuit row: its circuit data, number and model circuit link are cleared and
        /// its base symbol removed. False for a row that no longer exists.
        /// </summary>
        public static bool resetParameters(FamilyInstance rowInstance)
        {
            if (rowInstance == null || !rowInstance.IsValidObject)
                return false;

            using (CElementParameters pars = new CElementParameters(rowInstance))
            {
                foreach (string name in sm_rowDataParameters)
                    pars.resetValue(name);
            }
            new CRevSwbSchematicRow(rowInstance).clearBaseSymbol();
            return true;
        }
    }
}
