using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// The Revit connectors of the element: those of a curve, of a family instance's MEP
        /// model or of a fabrication part; null for an element without connectors.
        /// </summary>
        protected ConnectorSet apiConnectorSet()
        {
            Element elem = ApiElement;
            if (elem is MEPCurve curve)
            {
                return curve.ConnectorManager?.Connectors;
            }
            if (elem is FamilyInstance instance)
            {
                return instance.MEPModel?.ConnectorManager?.Connectors;
            }
            if (elem is FabricationPart part)
            {
                return part.ConnectorManager?.Connectors;
            }
            return null;
        }
    }
}
