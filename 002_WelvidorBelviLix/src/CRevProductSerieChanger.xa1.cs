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
                if (!CRevDocument.isValidElement(m_document, e.Id))
                    continue;
                CRevDetailedElement tee = CRevElementFactory.instance.createDetailedElement(e);
                if (!tee.isTee() || tee.endConnectors.size < 3)
                    continue;
                CRevConnector main1 = tee.endConnectors.connectorAt(0).neighbour();
                CRevConnector main2 = tee.endConnectors.connectorAt(1).neighbour();
                CRevConnector branch = tee.endConnectors.connectorAt(2).neighbour();
                if (!(bool)main1 || !(bool)main2 || !(bool)branch
                    || !(main1.owner is MEPCurve) || !(main2.owner is MEPCurve) || !(branch.owner is MEPCurve))
                    continue;
                CRevCurveElement mainCurve = new CRevCurveElement(main1.owner);
                CRevCurveElement otherCurve = new CRevCurveElement(main2.owner);
                CRevCurveElement branchCurve = new CRevCurveElement(branch.owner);
                tee.disconnect();
                m_document.Delete(e.Id);
                if (!mainCurve.join(otherCurve))
                    continue;
                if (mainCurve.connectWithTap(branchCurve) != null)
                {
                    m_changedElements++;
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Replaces the selected taps with tees through CRevCurveElement.changeTapToTee: the taps
        /// are removed, each main curve is split at its branches and the branches are connected
        /// to the pieces with tees.
        /// </summary>
        public bool changeTapToTee()
        {
            List<CRevDetailedElement> taps = new List<CRevDetailedElement>();
            foreach (Element e in m_elementList)
            {
                if (!CRevDocument.isValidElement(m_document, e.Id))
                    continue;
                CRevDetailedElement tap = CRevElementFactory.instance.createDetailedElement(e);
                if (tap.isTap())
                    taps.Add(tap);
            }
            List<CRevDetailedElement> tees = CRevCurveElement.changeTapToTee(taps, new CRevOperationResult());
            m_changedElements += tees.Count;
            return tees.Count > 0;
        }
    }
}
