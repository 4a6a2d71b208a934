/*
 * Converts selected tees into taps and taps into tees. Each method walks m_elementList, skips
 * elements that are no longer valid or are not of the right kind, and reads the neighbouring
 * curves through the fitting's connectors. It then disconnects and deletes the fitting and
 * rebuilds the main run, by joining or splitting, before connecting the branch. Each completed
 * conversion adds to m_changedElements, and the return value tells whether at least one succeeded.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevProductSerieChanger
    {
        /// <summary>
        /// Replaces each selected tee between two curves with a tap: the tee is removed, the two
        /// main curves are joined into one and the branch is connected to it with a tap.
        /// </summary>
        public bool changeTeeToTap()
        {
            bool changed = false;
            foreach (Element e in m_elementList)
            {
                // Elements deleted from the document since the list was filled are skipped.
                if (!CRevDocument.isValidElement(m_document, e.Id))
                    continue;
                CRevDetailedElement tee = CRevElementFactory.instance.createDetailedElement(e);
                if (!tee.isTee() || tee.endConnectors.size < 3)
                    continue;
                // Connectors 0 and 1 are taken as the main run and 2 as the branch; neighbour()
                // gives the connector on the adjoining element.
                CRevConnector main1 = tee.endConnectors.connectorAt(0).neighbour();
                CRevConnector main2 = tee.endConnectors.connectorAt(1).neighbour();
                CRevConnector branch = tee.endConnectors.connectorAt(2).neighbour();
                // All three neighbours must exist and belong to MEP curves, so a tee next to
                // another fitting is left as it is.
                if (!(bool)main1 || !(bool)main2 || !(bool)branch
                    || !(main1.owner is MEPCurve) || !(main2.owner is MEPCurve) || !(branch.owner is MEPCurve))
                    continue;
                CRevCurveElement mainCurve = new CRevCurveElement(main1.owner);
                CRevCurveElement otherCurve = new CRevCurveElement(main2.owner);
                CRevCurveElement branchCurve = new CRevCurveElement(branch.owner);
                // The curves are wrapped before the tee is disconnected and deleted, because
                // afterwards its connectors no longer lead to them.
                tee.disconnect();
                m_document.Delete(e.Id);
                if (!mainCurve.join(otherCurve))
                    continue;
                // A conversion is counted only when both the join and the tap succeed.
                if (mainCurve.connectWithTap(branchCurve) != null)
                {
                    m_changedElements++;
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Replaces each selected tap with a tee: the tap is removed, its main curve is split at
        /// the tap point and the branch is connected to the two pieces with a tee.
        /// </summary>
        public bool changeTapToTee()
        {
            bool changed = false;
            foreach (Element e in m_elementList)
            {
                if (!CRevDocument.isValidElement(m_document, e.Id))
                    continue;
                CRevDetailedElement tap = CRevElementFactory.instance.createDetailedElement(e);
                if (!tap.isTap())
                    continue;
                CRevConnector mainConnector = null;
                CRevConnector branchConnector = null;
                foreach (CRevConnector connector in tap.neighbours)
                {
                    // A curve-type connector is the tap's contact on the main curve; any other
                    // neighbour is taken as the branch, and the last one seen wins.
                    if (connector.connector.ConnectorType == ConnectorType.Curve)
                        mainConnector = connector;
                    else
                        branchConnector = connector;
                }
                if (!(bool)mainConnector || !(bool)branchConnector || !(branchConnector.owner is MEPCurve))
                    continue;
                CRevCurveElement mainCurve = new CRevCurveElement(mainConnector.owner);
                CRevCurveElement branchCurve = new CRevCurveElement(branchConnector.owner);
                // The split point is read before the tap is deleted.
                XYZ tapPoint = mainConnector.connector.Origin;
                tap.disconnect();
                m_document.Delete(e.Id);
                List<CRevConnector> pieces = mainCurve.split(tapPoint);
                // Fewer than two pieces leave no pair of ends for the tee, so this element goes
                // uncounted.
                if (pieces == null || pieces.Count < 2)
                    continue;
                if (branchCurve.connectWithTeeBranch(pieces[0], pieces[1]) != null)
                {
                    m_changedElements++;
                    changed = true;
                }
            }
            return changed;
        }
    }
}
