/*
 * Limits the base resizer to HVAC-domain end connectors, so only these receive the new size and
 * are compared with neighbours.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Calculation
{
    /// <summary>Resizes duct accessories (their duct connectors).</summary>
    public class DuctComponentResizer : ComponentResizer
    {
        public DuctComponentResizer(Document doc, CRevOperationResult results, CRevThreadedProgressBar progressBar)
            : base(doc, results, progressBar)
        {
        }

        protected override CRevConnectorSet connectorsOf(CRevProductElement elem)
        {
            return elem.endConnectors.connectorsByDomain(Domain.DomainHvac);
        }
    }
}
