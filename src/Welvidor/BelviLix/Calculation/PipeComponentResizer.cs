/*
 * Limits the base resizer to piping-domain end connectors, so only these receive the new size and
 * are compared with neighbours.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Calculation
{
    /// <summary>Resizes pipe accessories (their piping connectors).</summary>
    public class PipeComponentResizer : ComponentResizer
    {
        public PipeComponentResizer(Document doc, CRevOperationResult results, CRevThreadedProgressBar progressBar)
            : base(doc, results, progressBar)
        {
        }

        protected override CRevConnectorSet connectorsOf(CRevProductElement elem)
        {
            return elem.endConnectors.connectorsByDomain(Domain.DomainPiping);
        }
    }
}
