/*
 * Holds one row of the electrical connection node list, linking a host element with the node
 * family instance placed for it. The constructor calls Refresh, which drops a host that is no
 * longer valid and reads the node, level and host data. It then derives Status, Action and
 * StatusResultType from which of the two is missing. Refresh can run again after model changes.
 * Values whose source is absent keep their earlier contents.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// An electrical connection node: the node instance placed for an element of a linked model
    /// (the host), with the host's data as the node list shows it, and the node's status and the
    /// action its apply would take. Refresh reads it all again from the model.
    /// </summary>
    public class ElecConnNode
    {
        public ElecConnNode(string projectName, Element hostInstance, FamilyInstance nodeInstance)
        {
            ProjectName = projectName ?? string.Empty;
            HostInstance = hostInstance;
            NodeInstance = nodeInstance;
            Refresh();
        }

        public string ProjectName { get; }
        public Element HostInstance { get; private set; }
        public FamilyInstance NodeInstance { get; private set; }

        /// <summary>The node family to use (the placed node's family until another is chosen).</summary>
        public string RfaName { get; set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string LevelName { get; private set; }
        public string LinkedElemCategory { get; private set; }
        public string LinkedElemTypeName { get; private set; }
        public string LinkedElemDescription { get; private set; }
        public string SystemType { get; private set; }
        public ElectricalSystemType SystemClassification { get; private set; }
        public string ObjectId { get; private set; }
        public double Power_W { get; set; }
        public System.Drawing.Image SymbolImage { get; private set; }

        public string Status { get; set; }
        public CRevResultMessage.ResultType StatusResultType { get; set; }
        /// <summary>What apply does to the node ("" for nothing).</summary>
        public string Action { get; set; }
        public bool IsStatusRemove { get; set; }

        /// <summary>
        /// True only for a node that was set and is no longer valid; a null node does not count as
        /// deleted.
        /// </summary>
        public bool IsNodeDeleted => NodeInstance != null && !NodeInstance.IsValidObject;

        /// <summary>A node type may be chosen while the host is there.</summary>
        public bool IsNodeSelectionAllowed => HostInstance != null && HostInstance.IsValidObject;

        public void Refresh()
        {
            // An invalid host is cleared for good, since the setter is private and nothing here
            // sets it again.
            if (HostInstance != null && !HostInstance.IsValidObject)
                HostInstance = null;
            // The level comes from the host when there is one, else from a live node, else there
            // is none.
            Element source = HostInstance ?? (IsNodeDeleted ? null : NodeInstance);

            if (NodeInstance != null && !IsNodeDeleted)
            {
                FamilySymbol symbol = NodeInstance.Symbol;
                // The ??= keeps a family already chosen in RfaName across refreshes.
                RfaName ??= symbol?.Family?.Name;
                Name = symbol?.Name ?? NodeInstance.Name;
                Description = parameterText(symbol, BuiltInParameter.ALL_MODEL_DESCRIPTION);
                SymbolImage = symbol?.GetPreviewImage(new System.Drawing.Size(32, 32));
            }

            // The level is looked up in the source element's own document, so a host is resolved
            // where it lives.
            Level level = source == null ? null : source.Document.GetElement(source.LevelId) as Level;
            LevelName = level?.Name ?? string.Empty;
            if (HostInstance != null)
            {
                ElementType hostType = HostInstance.Document.GetElement(HostInstance.GetTypeId()) as ElementType;
                LinkedElemCategory = HostInstance.Category?.Name ?? string.Empty;
                LinkedElemTypeName = hostType?.Name ?? string.Empty;
                LinkedElemDescription = parameterText(hostType, BuiltInParameter.ALL_MODEL_DESCRIPTION);
                ObjectId = HostInstance.UniqueId;
                // Only the first electrical connector sets the system; without one,
                // SystemClassification and SystemType keep their earlier values.
                Connector conn = (HostInstance as FamilyInstance)?.MEPModel?.ConnectorManager?.Connectors
                    .Cast<Connector>().FirstOrDefault(c => c.Domain == Domain.DomainElectrical);
                if (conn != null)
                {
                    SystemClassification = conn.ElectricalSystemType;
                    SystemType = conn.ElectricalSystemType.ToString();
                }
            }

            // The status follows what is missing: the node, the host, or nothing.
            Status = string.Empty;
            Action = string.Empty;
            IsStatusRemove = false;
            StatusResultType = CRevResultMessage.ResultType.Info;
            // Order matters: a deleted node is reported even when the host is gone too, and Add is
            // offered only when the host exists but no node does; with both present, the status
            // stays empty and Info.
            if (IsNodeDeleted)
            {
                Status = CRevString.localStr_TODO_LOCALIZE("The connection node has been deleted.");
                StatusResultType = CRevResultMessage.ResultType.Warning;
            }
            else if (HostInstance == null)
            {
                Status = CRevString.localStr(66018, "Linked element not found.");
                Action = CRevString.localStr_TODO_LOCALIZE("Remove");
                IsStatusRemove = true;
                StatusResultType = CRevResultMessage.ResultType.Warning;
            }
            else if (NodeInstance == null)
            {
                Status = CRevString.localStr_TODO_LOCALIZE("No connection node.");
                Action = CRevString.localStr_TODO_LOCALIZE("Add");
            }
        }

        private static string parameterText(Element elem, BuiltInParameter id)
        {
            // Empty for a null element, a missing parameter or a parameter with no string.
            return elem?.get_Parameter(id)?.AsString() ?? string.Empty;
        }
    }
}
