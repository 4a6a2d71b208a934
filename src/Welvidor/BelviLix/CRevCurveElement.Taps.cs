using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        /// <summary>
        /// Deletes the taps on this piece and returns, for each, the branch piece's connector it
        /// fed and the tap's type, so that connectWithTaps can make the taps again.
        /// </summary>
        public List<Tuple<CRevConnector, ElementType>> deleteTaps()
        {
            var retval = new List<Tuple<CRevConnector, ElementType>>();
            foreach (CRevProductElement tap in taps)
            {
                CRevConnectorSet boundConn = tap.endConnectors.connectorsByNeighbourType(ConnectorType.End);
                if (boundConn.size == 0)
                {
                    continue;
                }
                CRevConnector branchConn = boundConn.connectorAt(0).neighbour();
                if (branchConn == null)
                {
                    continue;
                }
                ElementType tapType = tap.famInstance.Symbol;
                tap.ApiElement.Document.Delete(tap.ElemID);
                retval.Add(Tuple.Create(branchConn, tapType));
            }
            refresh();
            return retval;
        }
    }
}
