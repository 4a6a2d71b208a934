using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSwbSchematicSheets
    {
        /// <summary>
        /// The data rows (circuit rows) placed on the sheet, in the order the sheet's annotations
        /// are kept.
        /// </summary>
        public static List<FamilyInstance> getDataRowsInSheet(ViewSheet sheet)
        {
            List<FamilyInstance> rows = new List<FamilyInstance>();
            foreach (Element element in get_allSymbolsManager(sheet.Document).InstancesByCategoryAndViewId(BuiltInCategory.OST_GenericAnnotation, sheet.Id))
            {
                if (element.IsValidObject && rowType(element) == CRevSwbSchematicRowType.DataRow)
                    rows.Add((FamilyInstance)element);
            }
            return rows;
        }
    }
}
