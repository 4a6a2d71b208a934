/*
 * Puts connected MEP elements in order by walking the connector graph depth-first from a start
 * element. Each element is appended when it is first reached, so the list runs from the start
 * outward along each branch in turn. The constructors set up the visited and allowed-id sets, run
 * the walk once and may reverse the list. The results are read through the two properties. The
 * walk is recursive, so its depth grows with the length of the path it follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

using Welvidor.RevitCommonUtils;

using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    public class CRevPipingPartNumberingOrderer
    {
        #region constructors

        /// <summary>
        /// Starts from one given element. A null or empty cdElementsToOrder puts no limit on which
        /// neighbours may be visited. Example: for a chain A-B-C started at A, the order is A,B,C,
        /// or C,B,A when reverse is true.
        /// </summary>
        public CRevPipingPartNumberingOrderer(CRevDetailedElement cdElements, int sysClassification, HashSet<long> cdElementsToOrder, HashSet<long> cdElementIdsIgnore, bool reverse)
        {
            m_elementsToOrder = cdElementsToOrder;
            m_orderedNetwork = new List<CRevDetailedElement>();
            m_orderedNetworkIds = new HashSet<long>();
            m_visitedElementIds = new HashSet<long>();

            m_reverse = reverse;
            CRevDetailedElement startElement = cdElements;
            orderElements(startElement, sysClassification, cdElementIdsIgnore);
            if (reverse)
            {
                m_orderedNetwork.Reverse();
            }
        }

        /// <summary>
        /// The allowed set is every id in cdElements, and the walk starts at cdElements[0], so an
        /// empty list throws here.
        /// </summary>
        public CRevPipingPartNumberingOrderer(List<CRevDetailedElement> cdElements, int sysClassification, HashSet<long> cdElementIdsIgnore, bool reverse)
        {
            m_elementsToOrder = new HashSet<long>();
            m_orderedNetwork = new List<CRevDetailedElement>();
            m_orderedNetworkIds = new HashSet<long>();
            m_visitedElementIds = new HashSet<long>();

            m_reverse = reverse;

            foreach (var elem in cdElements)
            {
                m_elementsToOrder.Add(elem.Id64);
            }

            // The first list entry is the start point, so callers control the direction of
            // numbering by the order of their list.
            CRevDetailedElement startElement = cdElements[0];
            orderElements(startElement, sysClassification, cdElementIdsIgnore);
            if (reverse)
            {
                m_orderedNetwork.Reverse();
            }
        }

        /// <summary>
        /// This overload uses neighbourElements(0) and has no system filter. Its list is reversed
        /// when reverse is false, which is the opposite test to the other two constructors.
        /// </summary>
        public CRevPipingPartNumberingOrderer(List<CRevDetailedElement> cdElements, bool reverse)
        {
            m_elementsToOrder = new HashSet<long>();
            m_orderedNetwork = new List<CRevDetailedElement>();
            m_orderedNetworkIds = new HashSet<long>();
            m_visitedElementIds = new HashSet<long>();

            m_reverse = reverse;

            foreach (var elem in cdElements)
            {
                m_elementsToOrder.Add(elem.Id64);
            }

            CRevDetailedElement startElement = cdElements[0];
            orderElements(startElement);
            // The pre-order list ends with the deepest element, so without reverse the start
            // element comes last.
            if (!reverse)
            {
                m_orderedNetwork.Reverse();
            }
        }

        #endregion
        #region properties

        public List<CRevDetailedElement> orderedNetwork { get { return m_orderedNetwork; } }
        public HashSet<long> orderedNetworkIds { get { return m_orderedNetworkIds; } }

        #endregion

        #region methods

        /// <summary>
        /// Marks root as visited and appends it before visiting any neighbour, which makes the
        /// output a pre-order traversal.
        /// </summary>
        private void orderElements(CRevDetailedElement root, int sysClassification, HashSet<long> cdElementIdsIgnore)
        {
            m_visitedElementIds.Add(root.Id64);
            m_orderedNetwork.Add(root);
            m_orderedNetworkIds.Add(root.Id64);

            CRevDetailedElement neighbour = null;
            List<Element> neighbours = new List<Element>();

            var neighbourConnectors = new List<CRevConnector>();

            CRevConnector neighbourConnector = null;
            // Collects the opposite connector of every valid connector on root; connectors with no
            // neighbour are dropped.
            foreach (CRevConnector connector in root.connectorSet())
            {
                if ((bool)connector)
                {
                    neighbourConnector = connector.neighbour();
                    if ((bool)neighbourConnector)
                    {
                        neighbourConnectors.Add(neighbourConnector);
                    }
                }
            }

            // Using conetor the conflicts with broken models are avoided.
            // User is able to number model to static directions.
            Element elem = null;
            Connector conn = null;

            foreach (CRevConnector neighbourConn in neighbourConnectors)
            {
                conn = neighbourConn.connector;
                elem = conn.Owner;
                
                // A neighbour owner is kept only once, only if its connector's system
                // classification equals the requested integer, and never when the connector
                // belongs to root itself.
                if (!neighbours.Contains(elem) && (int)conn.SystemClassification() == sysClassification && ElemId.GetValue(elem.Id) != root.Id64)
                {
                    neighbours.Add(elem);
                }
            }

            foreach (Element neighbourElem in neighbours)
            {
                neighbour = new CRevDetailedElement(neighbourElem);
                long neighbourId = neighbour.Id64;
                // A neighbour is entered only if it was not visited, is in the allowed set (null
                // or empty allows all) and is not in the ignore set (null or empty ignores none).
                // The visited check stops cycles in looped networks.
                if (!m_visitedElementIds.Contains(neighbourId) && (m_elementsToOrder == null || m_elementsToOrder.Count <= 0 || m_elementsToOrder.Contains(neighbourId)) && (cdElementIdsIgnore == null || cdElementIdsIgnore.Count <= 0 || !cdElementIdsIgnore.Contains(neighbourId)))
                {
                    orderElements(neighbour, sysClassification, cdElementIdsIgnore);
                }
            }
        }

        /// <summary>
        /// Same pre-order walk, but neighbours come from neighbourElements(0), and
        /// m_elementsToOrder must contain the id; an empty set therefore stops the walk after the
        /// root.
        /// </summary>
        private void orderElements(CRevDetailedElement root)
        {
            m_visitedElementIds.Add(root.Id64);
            m_orderedNetwork.Add(root);
            m_orderedNetworkIds.Add(root.Id64);

            CRevDetailedElement neighbour = null;
            foreach (Element neighbourElem in root.neighbourElements(0))
            {
                neighbour = new CRevDetailedElement(neighbourElem);
                long neighbourId = neighbour.Id64;
                if (!m_visitedElementIds.Contains(neighbourId) && m_elementsToOrder.Contains(neighbourId))
                {
                    orderElements(neighbour);
                }
            }
        }

        #endregion
        #region members

        protected bool m_reverse;

        /// <summary>
        /// Elements in visit order; m_orderedNetworkIds holds the same ids, for quick membership
        /// tests.
        /// </summary>
        List<CRevDetailedElement> m_orderedNetwork;
        HashSet<long> m_orderedNetworkIds;
        CRevDetailedElement m_root;

        /// <summary>
        /// Ids already entered; this set prevents revisiting an element through a second connector
        /// or a loop.
        /// </summary>
        HashSet<long> m_visitedElementIds;
        HashSet<long> m_elementsToOrder;

        #endregion
    }
}
