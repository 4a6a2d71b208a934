using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// List the virtual data queries to search if not already
    /// searched.
    /// </summary>
    public class CRevVirtualDataContentIdDemand : Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand
    {
        public CRevVirtualDataContentIdDemand()
        {
            // Create an empty list of categories
            // to not cause exceptions if a function
            // tries to access it without proper
            // initialization.
            virtualDataContentIds = new List<VirtualDataContentId>();
        }

        public List<VirtualDataContentId> virtualDataContentIds { get; set; }

        public virtual CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc)
        {
            CRevDocument crdoc = CRevDocument.get(doc);
            // Stores this list reference; it replaces any earlier list on the document.
            crdoc.virtualData.virtualDataContentIds = this.virtualDataContentIds;
            CRevOperationResult reResult = new CRevOperationResult();
            return reResult;
        }
    }
}
