using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;

namespace Welvidor.BelviLix
{
    public partial class CRevSwbSchematicSheets
    {
        /// <summary>
        /// The document's annotation symbols (where the schematic rows are), gathered once until
        /// resetSchematicSheetCache.
        /// </summary>
        public static FamilyTreeManager get_allSymbolsManager(Document doc)
        {
            if (sm_familyTreeManager == null)
            {
                DocumentElementsProvider provider = new DocumentElementsProvider(doc);
                provider.WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_GenericAnnotation)).WhereElementIsNotElementType();
                sm_familyTreeManager = new FamilyTreeManager(provider, FamilyTreeManagerInitMode.NORMAL);
            }
            return sm_familyTreeManager;
        }

        /// <summary>
        /// The ids of the document's sheets, gathered once until resetSchematicSheetCache.
        /// </summary>
        public static IEnumerable<ElementId> get_allSheetIds(Document doc)
        {
            if (sm_allSheetsIds == null)
                sm_allSheetsIds = new FilteredElementCollector(doc).OfClass(typeof(ViewSheet)).ToElementIds().ToList();
            return sm_allSheetsIds;
        }
    }
}
