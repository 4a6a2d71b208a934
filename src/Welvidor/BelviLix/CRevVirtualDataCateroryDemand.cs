using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// List the virtual data categories to search if not already
    /// searched or in the virtual data category
    /// search cache.
    /// </summary>
    public class CRevVirtualDataCateroryDemand : Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand
    {
        public CRevVirtualDataCateroryDemand()
        {
            // Create an empty list of categories
            // to not cause exceptions if a function
            // tries to access it without proper
            // initialization.
            categories = new List<Autodesk.Revit.DB.BuiltInCategory>();
        }

        public List<BuiltInCategory> categories { get; set; }

        /// <summary>
        /// Always succeeds; the check only configures the document.
        /// </summary>
        public virtual CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc)
        {
            CRevDocument crdoc = CRevDocument.get(doc);
            // Stores the list itself, not a copy, so later edits to categories are seen by the
            // document.
            crdoc.virtualData.categories = this.categories;
            CRevOperationResult reResult = new CRevOperationResult();
            return reResult;
        }
    }
}
