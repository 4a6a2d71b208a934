using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkNew
    {
        /// <summary>The lowest pressure drops over radiator and zone valves below which balancing warns.</summary>
        public unsafe void setBalancingWarningLimits()
        {
            if (m_mrvNetwork != null)
                mrvModule.pwpn_set_balancing_warning_limits(m_mrvNetwork, minDpRadiatorValve_pa, minDpZoneValve_pa);
        }

        /// <summary>Writes the sewer flow results of the network's parts in the document, one progress step a part.</summary>
        public unsafe bool updateSewerPipingParameters(Document doc, CRevThreadedProgressBar progressBar)
        {
            if (m_mrvNetwork == null)
                return false;
            for (CMrvPwp* pwp = mrvModule.pwp_first(m_mrvNetwork); pwp != null; pwp = mrvModule.pwp_next(pwp))
            {
                CRevDetailedElement elem = m_elemIdManager.Element(mrvModule.xwp_element_id((CMrvXwp*)pwp), doc);
                if ((bool)elem && elem.element.IsValidObject)
                    setPipingParameters(elem, pwp);
                progressBar?.step();
            }
            return true;
        }

        /// <summary>Node numbers of the network's pipes in the document; with ownTransaction they are written in a transaction of their own.</summary>
        public unsafe bool updateNodeNumbers(Document doc, bool ownTransaction)
        {
            return m_mrvNetwork != null && writeNodeNumbers(doc, &m_mrvNetwork->xnet, ownTransaction);
        }

        public unsafe void setSprinklerCalculationParameters(CRevDetailedElement elem, CMrvPwp* pwp)
        {
            if ((bool)elem && elem.element.IsValidObject)
                writePartValues(elem, pwp);
        }

        /// <summary>Writes each design area's results to the design area element of the document.</summary>
        public unsafe void setSprinklerCalculationResultsForDesignAreas(Document doc, CMrvDesignAreaArray* designAreas)
        {
            for (int i = 0; i < designAreas->count; i++)
            {
                Element area = doc.GetElement(new ElementId(mrvModule.da_element_id(designAreas, i)));
                if (area == null)
                    continue;
                using (CRevDetailedElement elem = new CRevDetailedElement(area))
                    writePartValues(elem, mrvModule.da_at(designAreas, i));
            }
        }

        /// <summary>Writes the part's piping results and its index route flags.</summary>
        public unsafe void setPipingParameters(CRevDetailedElement elem, CMrvPwp* pwp)
        {
            if (!(bool)elem || !elem.element.IsValidObject)
                return;
            writePartValues(elem, pwp);
            setIndexRouteParameter(elem, pwp);
        }

        /// <summary>
        /// Gives the network's parts in the document the sizes the engine chose (size-locked parts
        /// keep theirs), then fits the reducers to their new neighbours.
        /// </summary>
        public override unsafe bool resize(Document doc)
        {
            if (m_mrvNetwork == null)
                return false;
            sizingResult = new CRevOperationResult();
            List<CRevDetailedElement> reducers = new List<CRevDetailedElement>();
            foreach (CRevDetailedElement elem in elemsOfDocument(doc))
            {
                stepProgressBar();
                if (!elem.element.IsValidObject || isSizeLockedByObjectStatus(elem) || isSizeLockedByGroups(elem))
                    continue;
                if ((PartType)elem.partType == PartType.Transition)
                {
                    reducers.Add(elem);
                    continue;
                }
                CMrvXwp* part = partOf(&m_mrvNetwork->xnet, elem);
                if (part != null)
                    applyPartSizes(elem, part);
            }
            doc.Regenerate();
            setReducersSize(doc, reducers, new List<CRevTapCurveDataNew>());
            return true;
        }
    }
}
