/*
 * Builds networks of connected MEP elements (pipes, ducts, fittings, equipment) starting from an
 * element, a connector or lists of branch-start elements, and reports progress through four
 * events. The public build methods reset per-run state: the link-element stack, the system filter
 * list and the extra connection-node systems. They then hand off to the ref-based buildNetwork and
 * buildBranch overloads or to the pipe-branch seekers. buildNetwork first turns the start
 * element's connected systems or system types into filters, and adds them only when their count is
 * within maxSysCount or maxSysCount is zero. The duct and heating variants add passes on top of
 * this, and seekNetwork and seekBranch walk the model with work stacks held in fields, so
 * concurrent builds on one instance would share that state. Static helpers find open-ended parts
 * and manage element dictionaries keyed by database id.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using CQpd;
using Welvidor;
using System;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Element;
using System.Collections.Generic;
using ObjectId = Welvidor.RevitAPI.Element.ObjectId;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevNetWorkBuilderNew : IRevProgressible
    {
        /// <summary>
        /// Defaults are: filter by system types, pass through mechanical equipment, no
        /// shunt/manifold handling for branch copy, unsorted, maxCount -1, a fresh element filter
        /// and domain rule, empty system lists, no allow-all-systems rule and no substation
        /// connector filter. The project-links, this-document-only and inside-group flags keep the
        /// false default of their fields.
        /// </summary>
        public CRevNetWorkBuilderNew()
        {
            systemBehavior = SystemFilterMode.SystemTypes;
            passTroughMechEquip = true;
            dealWithShuntAndManifoldForBranchCopy = false;
            sortedNetwork = false;
            maxCount = -1;
            filter = new CRevElementFilter();
            m_domainRule = new CRevDomainFilterRule();
            m_systemFilter = new List<ElementReference>();
            m_allowedExtraSystems = new List<ElementReference>();
            allowAllSystemsRule = null;
            m_allowedAllSystemDevices = new HashSet<ObjectId>();
            oneBranchEnough = false;
            substationConnFilter = null;
        }

        #region IRevProgressible events

        /// <summary>
        /// processProgress does nothing while this is null, so progress events fire only after
        /// something assigns it.
        /// </summary>
        private CRevProgressEventArgs m_progressArgs;
        /// <summary>
        /// Cleared at the start of buildNetwork(CRevElement, Domain, int), buildBranch(List, bool,
        /// bool) and buildWaterBranch, so link elements gathered in one run do not leak into the
        /// next.
        /// </summary>
        private readonly Stack<Element> m_LinkElements = new Stack<Element>();
        /// <summary>
        /// Work stack for seekNetwork: it is cleared, seeded with the start element and drained one
        /// element per seekNetworkStep call, so anything pushed during a step is handled last-in,
        /// first-out.
        /// </summary>
        private readonly Stack<CRevElement> m_seekElements = new Stack<CRevElement>();
        /// <summary>
        /// Work stack for seekBranch, used the same way as m_seekElements but holding connector
        /// sets for seekBranchStep.
        /// </summary>
        private readonly Stack<CRevConnectorSet> m_seekBranchConns = new Stack<CRevConnectorSet>();
        /// <summary>
        /// System references the current build is restricted to; emptied at the start of
        /// buildNetwork(CRevElement, Domain, int) and filled only through addSystemFilter, which
        /// skips duplicates.
        /// </summary>
        private List<ElementReference> m_systemFilter;
        private List<ElementReference> m_allowedExtraSystems;
        private HashSet<ObjectId> m_allowedAllSystemDevices;
        /// <summary>
        /// seekWaterPipeBranch clears this rule and leaves it holding only the piping domain before
        /// the three branch seeks.
        /// </summary>
        private CRevDomainFilterRule m_domainRule;
        /// <summary>
        /// Reset together with m_LinkElements at the same build entry points.
        /// </summary>
        private readonly HashSet<ObjectId> m_allowedExtraConnNodeSystems = new HashSet<ObjectId>();

        /// <summary>
        /// processProgress raises this on every fifth counted step, not on each one.
        /// </summary>
        public virtual event EventHandler<CRevProgressEventArgs> progressStepped;
        protected virtual void raise_progressStepped(object sender, CRevProgressEventArgs args)
        {
            // The handler is copied to a local before the null test, so an unsubscribe on another
            // thread between the test and the call cannot leave a null delegate to invoke.
            var progressSteppedHandler = progressStepped;
            if (progressSteppedHandler != null) progressSteppedHandler(sender, args);
        }

        public virtual event EventHandler<CRevProgressEventArgs> progressEnded;
        protected virtual void raise_progressEnded(object sender, CRevProgressEventArgs args)
        {
            // Same copy-then-invoke pattern as raise_progressStepped.
            var progressEndedHandler = progressEnded;
            if (progressEndedHandler != null) progressEndedHandler(sender, args);
        }

        public virtual event EventHandler<CRevProgressEventArgs> progressStarted;
        protected virtual void raise_progressStarted(object sender, CRevProgressEventArgs args)
        {
            // Same copy-then-invoke pattern as raise_progressStepped.
            var progressStartedHandler = progressStarted;
            if (progressStartedHandler != null) progressStartedHandler(sender, args);
        }

        public virtual event EventHandler<CRevProgressEventArgs> progressReset;
        protected virtual void raise_progressReset(object sender, CRevProgressEventArgs args)
        {
            // Same copy-then-invoke pattern as raise_progressStepped.
            var progressResetHandler = progressReset;
            if (progressResetHandler != null) progressResetHandler(sender, args);
        }

        #endregion

        #region Network building

        /// <summary>
        /// Resets link, system-filter and extra-node state, seeds the system filters from the start
        /// element, then runs the ref overload over a one-domain list. The filled network is
        /// returned only when that overload returns true; otherwise the result is null even if the
        /// network was partly filled.
        /// </summary>
        public CRevNetworkNew buildNetwork(CRevElement revElement, Domain domain, int maxSysCount = 0)
        {
            List<Domain> domains = null;
            CRevNetworkNew branch;
            CRevNetworkNew network = null;
            m_LinkElements.Clear();
            m_systemFilter.Clear();
            m_allowedExtraConnNodeSystems.Clear();

            // This must run after m_systemFilter.Clear() so only this start element's systems
            // become filters. With maxSysCount 0, every system found is added.
            addElementSystemsAsFilters(revElement, domain, maxSysCount);

            domains = new List<Domain> { domain };
            network = null;

            if (buildNetwork(ref network, revElement, domains, maxSysCount) == true)
            {
                branch = network;
            }
            else
            {
                branch = null;
            }
            return branch;
        }




        /// <summary>
        /// Thin wrapper that fixes the domain to HVAC and passes maxSysCount through unchanged.
        /// </summary>
        public CRevNetworkNew buildDuctNetwork(CRevElement revElement, Int32 maxSysCount)
        {
            CRevNetworkNew branch = buildNetwork(revElement, Domain.DomainHvac, maxSysCount);
            return branch;
        }



        /// <summary>
        /// Works in two passes. A separate builder with default settings first builds an
        /// unrestricted duct network (maxSysCount 0) to find an air-handling unit and count its
        /// HVAC connectors. This builder, with its own settings, then rebuilds from that unit
        /// limited to that count. Example: a unit with 4 HVAC connectors gives maxSysCount 4, so
        /// the start element's systems are used as filters only if there are at most 4 of them.
        /// </summary>
        public CRevNetworkNew buildDuctNetwork(CRevElement revElement)
        {
            CRevElement ahuElem = null;
            CRevNetworkNew branch = null;
            Int32 maxSysCount;
            CRevNetWorkBuilderNew netWorkBuilderNew = null;


            netWorkBuilderNew = new CRevNetWorkBuilderNew();

            ahuElem = null;
            maxSysCount = netWorkBuilderNew.checkDuctNetworkSystemCount(revElement, ref ahuElem);
            branch = null;
            // The count is 0 only when the first pass built no network. If a network exists but
            // has no unit, the count is 1 and the original element is used as the start.
            if (maxSysCount > 0)
            {
                if (ahuElem == null)
                {
                    ahuElem = revElement;
                }

                branch = buildDuctNetwork(ahuElem, maxSysCount);
            }

            return branch;
        }



        public CRevNetworkNew buildHeatingNetwork(CRevElement revElement)
        {
            CRevNetworkNew pipeWork;
            List<Element> neighbours = null;
            pipeWork = null;
            // A shunt start is swapped for its first neighbour before building. If the shunt has
            // no neighbours it stays the start element.
            if (revElement.PartTypeQpd == (int)CrtDeviceType.Shunt)
            {
                neighbours = revElement.neighbourElements(0);
                if (neighbours.Count > 0)
                {
                    revElement = new CRevElement(neighbours[0]);
                }
            }

            // maxSysCount 2: the start element's piping systems (or system types, per
            // systemBehavior) become filters only if there are at most two.
            pipeWork = buildNetwork(revElement, Domain.DomainPiping, 2);
            if (pipeWork == null)
            {
                return null;
            }

            List<CRevDetailedElement> shunts = null;
            // The shunt list is taken once, before the loop. Shunts reached later are handled by
            // the recursion inside addShuntSubNetwork, not by this loop.
            shunts = pipeWork.elementsByPartClass(BuiltInCategory.OST_MechanicalEquipment, (partClassId)CrtDeviceType.Shunt);
            CRevElement oneShunt = null;

            foreach (CRevElement el in shunts)
            {
                oneShunt = el;
                addShuntSubNetwork(pipeWork, oneShunt);
            }


            return pipeWork;
        }



        /// <summary>
        /// Grows pipeWork with the piping behind each neighbour of the shunt that is not yet in it.
        /// Every shunt found in a newly built piece is recursed into, except the shunt being
        /// processed, and recursion stops once a shunt's neighbours are all already in pipeWork.
        /// </summary>
        public void addShuntSubNetwork(CRevNetworkNew pipeWork, CRevElement shuntElem)
        {
            CRevNetworkNew shuntWork;
            CRevElement oneShunt;
            Element element,
                firstElOut;
            List<Element> neighb = null;
            List<Element> newNeigbList;
            List<CRevDetailedElement> newShunts;
            CRevElement newmShunt;
            CRevElement fShunt;
            firstElOut = null;
            element = null;
            fShunt = null;
            shuntWork = null;
            newShunts = null;
            oneShunt = null;
            newNeigbList = new List<Element>();
            // The first pass keeps only neighbours that are not already part of pipeWork.
            neighb = shuntElem.neighbourElements(0);
            foreach (Element elem in neighb)
            {
                ObjectId elemId = elem.GetObjectId(ObjectIdScope.DbId);
                if (!pipeWork.containsElement(elemId))
                {
                    newNeigbList.Add(elem);
                }
            }

            foreach (Element el in newNeigbList)
            {
                element = el;
                fShunt = new CRevElement(element);
                ObjectId objId = element.GetObjectId(ObjectIdScope.DbId);
                // The check is repeated because an earlier iteration of this loop, including its
                // recursive calls, may already have merged this neighbour into pipeWork.
                if (pipeWork.containsElement(objId))
                {
                    continue;
                }
                // Each call resets this builder's system filters and link state and seeds them
                // from fShunt, with at most two systems used as filters.
                shuntWork = buildNetwork(fShunt, Domain.DomainPiping, 2);
                if (shuntWork != null)
                {
                    pipeWork.addElementRange(shuntWork.elements);
                    newShunts = shuntWork.elementsByPartClass(BuiltInCategory.OST_MechanicalEquipment, (partClassId)CrtDeviceType.Shunt);

                    foreach (CRevElement newSh in newShunts)
                    {
                        oneShunt = newSh;
                        // Skips the shunt this call started from. Without this, the shunt's own
                        // sub-network would contain it and the same work would be repeated.
                        if (oneShunt.ElemID == shuntElem.ElemID)
                        {
                            continue;
                        }
                        addShuntSubNetwork(pipeWork, oneShunt);
                    }
                }
            }
        }



        /// <summary>
        /// An empty start list returns null without touching any state. Otherwise link and
        /// extra-node state is reset and the ref overload decides whether the network is returned
        /// or null.
        /// </summary>
        public CRevNetworkNew buildBranch(List<Element> branchStart, bool incEquipments, bool showProgress)
        {
            if (branchStart.Count == 0)
                return null;

            m_LinkElements.Clear();
            m_allowedExtraConnNodeSystems.Clear();

            CRevNetworkNew network = null;
            if (buildBranch(ref network, branchStart, incEquipments, showProgress) == true)
            {
                return network;
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// After a successful build, the first start element is removed from the result when it is
        /// a pipe fitting or customer-connection equipment, so that start junction is not counted
        /// in the branch.
        /// </summary>
        public CRevNetworkNew buildPipeBranch(List<Element> branchStart, Boolean showProgress)
        {
            CRevNetworkNew pipeWork = null;
            Element firstElem = null;

            pipeWork = buildBranch(branchStart, true, showProgress);
            if (pipeWork != null)
            {
                firstElem = branchStart[0];
                if (isPipeFittingOrNodeLink(firstElem) == true)
                {
                    pipeWork.removeElement(firstElem);
                }
            }

            return pipeWork;
        }


        /// <summary>
        /// Unlike the pipe variant, this removes the first start element for any duct fitting and
        /// any mechanical equipment, without checking its part class.
        /// </summary>
        public CRevNetworkNew buildDuctBranch(List<Element> branchStart, Boolean showProgress)
        {
            CRevNetworkNew pipeWork = null;

            pipeWork = buildBranch(branchStart, true, showProgress);
            if (pipeWork != null)
            {
                if (branchStart[0].CategoryOf64() == (long)BuiltInCategory.OST_DuctFitting ||
                    branchStart[0].CategoryOf64() == (long)BuiltInCategory.OST_MechanicalEquipment)
                {
                    pipeWork.removeElement(branchStart[0]);
                }
            }

            return pipeWork;
        }



        /// <summary>
        /// Collecting is delegated to seekPipeBranch. The result is null when that call returns
        /// false; otherwise it is a new network built from the collected list, with showProgress
        /// passed on.
        /// </summary>
        public CRevNetworkNew buildHeatingBranch(List<Element> branchStart1, List<Element> branchStart2, Boolean showProgress)
        {
            List<Element> branch = null;

            CRevNetworkNew pipeWork = null;
            branch = new List<Element>();

            if (seekPipeBranch(branchStart1, branchStart2, branch) == false)
            {
                return null;
            }

            pipeWork = new CRevNetworkNew(branch, showProgress);
            return pipeWork;
        }



        /// <summary>
        /// Resets link and extra-node state, then collects the hot, cold and return branches plus
        /// their shared part into one list and wraps it in a new network.
        /// </summary>
        public CRevNetworkNew buildWaterBranch(List<Element> branchHot, List<Element> branchCold, List<Element> branchReturn, Boolean showProgress)
        {
            List<Element> branch = null;

            CRevNetworkNew pipeWork = null;

            branch = new List<Element>();

            m_LinkElements.Clear();
            m_allowedExtraConnNodeSystems.Clear();

            if (seekWaterPipeBranch(branchHot, branchCold, branchReturn, branch) == false)
            {
                return null;
            }

            pipeWork = new CRevNetworkNew(branch, showProgress);

            return pipeWork;
        }

        /// <summary>
        /// Terminal branch network includes the terminal and all pipe/duct elements after it
        /// until next fitting that is not a reducer.
        /// </summary>
        public CRevNetworkNew buildTerminalBranch(Element terminal, Domain domain)
        {
            CRevNetworkNew pipeWork;
            CRevConnector conn, neighConn;
            CRevElement curElem, neighElem;

            pipeWork = null;
            neighConn = null;
            neighElem = null;

            // The null check comes before any wrapper is created, so a null terminal fails with
            // ArgumentNullException instead of inside CRevElement.
            if (terminal == null)
            {
                throw new ArgumentNullException("terminal");
            }
            
            using (var terminalRevElement = new CRevElement(terminal))
            {
                var connSet = terminalRevElement.endConnectors.connectorsByDomain(domain);
                // The terminal must have exactly one end connector in the requested domain; zero
                // or several connectors throw ArgumentException.
                if (connSet.size != 1)
                {
                    throw new ArgumentException(
                        "Only terminal element with single connector allowed", "terminal");
                }
                pipeWork = new CRevNetworkNew();

                pipeWork.addElement(terminal);
                neighConn = connSet.connectorAt(0);
                neighElem = neighConn.neighbourElement();
                // Walks from the terminal away along the chain and adds every element, including
                // the fitting that stops the walk. Example: terminal → pipe → reducer → pipe → tee
                // yields all five, and the tee ends the loop. An open end (no neighbour) also ends
                // it.
                while (neighElem != null)
                {
                    pipeWork.addElement(neighElem.ApiElement);
                    // Reducers do not end the walk; the farthest-connector step below also carries
                    // the walk through them.
                    if (neighElem.isFitting() == true && neighElem.isReducer() == false)
                    {
                        break;
                    }

                    // Find connected connector of the "neighElem" (pipe) and get the 
                    // farthest possible connector of the other side of pipe.
                    neighConn = neighElem.endConnectors.connectorsByDomain(domain)
                        .farthestConnector(neighConn.connector.Origin);
                    neighElem = neighConn.neighbourElement();
                }
            }
            return pipeWork;
        }

        /// <summary>
        /// Builds the network by going through all pipe/downstream fitting elements
        /// of the passed connector.Because of unknown downstream connection point of
        /// a fitting (Tee/Cross), the downstream elements are resolved if
        /// downstream connection count > 1.
        /// </summary>
        public CRevNetworkNew buildNetworkToNextCurve(CRevConnector connector)
        {
            CRevElement neighElement;
            CRevNetworkNew branch = null;
            neighElement = null;

            branch = new CRevNetworkNew();
            // The owner id of the starting connector is passed to neighbourElements so the walk
            // can tell where it came from.
            System.Int64 connId = connector.ownerId64;
            neighElement = connector.neighbourElement();
            List<CRevDetailedElement> nextCurveParts = new List<CRevDetailedElement>();
            // Relies on CRevElement's conversion to bool to decide whether a neighbour exists.
            if ((bool)neighElement)
            {
                branch.addElement(neighElement.element);
            }

            // If the neighbour is a curve (a pipe or duct segment), the result is just that one
            // element. Only a non-curve neighbour is expanded further.
            if ((bool)neighElement && neighElement.isCurve() == false)
            {
                List<Element> curvePartElems = neighElement.neighbourElements(connId);
                if (curvePartElems != null && (curvePartElems.Count != 0))
                {
                    // From here, connId holds the first fitting's id, so neighbouring fittings can
                    // ignore connectors that face back to it.
                    connId = neighElement.Id64;
                    foreach (Element elem in curvePartElems)
                    {
                        neighElement = new CRevElement(elem);
                        branch.addElement(elem);

                        if (neighElement.isFitting() == true)
                        {
                            foreach (CRevConnector conn in neighElement.endConnectors)
                            {
                                CRevConnector neighToFitConn = conn.neighbour();
                                // A connector is followed only if it has a neighbour whose owner
                                // is not the first fitting. This stops recursion from bouncing
                                // back, and each recursive call ends at the next curve.
                                if ((bool)neighToFitConn && neighToFitConn.ownerId64 != connId)
                                {
                                    CRevNetworkNew branch2 = buildNetworkToNextCurve(conn);
                                    branch.addElementRange(branch2.elements);
                                }
                            }
                        }
                    }
                }
            }
            return branch;
        }

        #endregion

        #region Static utility functions

        /// <summary>
        /// Static function, returns all CRevDetailedElements from given list
        /// having open end's.
        /// </summary>
        public static List<CRevDetailedElement> openEndParts(List<CRevDetailedElement> elementSet, Domain domain)
        {
            List<CRevDetailedElement> openEndBranch = null;
            CRevDetailedElement branchFirst = null;
            openEndBranch = new List<CRevDetailedElement>();
            // An element is listed when any of its connectors in the given domain has no
            // neighbour. Connectors in other domains are ignored, so an element open only on, say,
            // an electrical connector is not listed for piping.
            foreach (CRevDetailedElement rde in elementSet)
            {
                branchFirst = rde;
                foreach (CRevConnector conn in rde.connectors)
                {
                    if (conn.hasNeighbour() == false && conn.connector.Domain == domain)
                    {
                        openEndBranch.Add(branchFirst);
                        // If single opened connector, don't look others
                        break;
                    }
                }
            }

            return openEndBranch;
        }

        /// <summary>
        /// Static function, returns all CRevDetailedElements from given list
        /// having open end's.
        /// </summary>
        public static List<CRevDetailedElement> openEndParts(List<CRevDetailedElement> elementSet)
        {
            List<CRevDetailedElement> openEndBranch = null;
            CRevDetailedElement branchFirst = null;
            openEndBranch = new List<CRevDetailedElement>();
            foreach (CRevDetailedElement rde in elementSet)
            {
                branchFirst = rde;
                foreach (CRevConnector conn in rde.connectors)
                {
                    // No break here: an element is added once per open connector, so an element
                    // with two open ends appears twice in the result.
                    if (conn.hasNeighbour() == false)
                    {
                        openEndBranch.Add(branchFirst);
                    }
                }
            }

            return openEndBranch;
        }

        #endregion




        /// <summary>
        /// Builds the complete system starting from the given element and using
        /// the given maxSysCount.
        /// </summary>
        protected void seekNetwork(CRevElement elem, CRevNetworkNew network, Int32 maxSysCount)
        {
            CRevElement curElem = null;
            // Leftovers from an earlier run are cleared first. maxSysCount is passed unchanged to
            // every step.
            m_seekElements.Clear();
            m_seekElements.Push(elem);
            while (m_seekElements.Count > 0)
            {
                curElem = m_seekElements.Pop();
                seekNetworkStep(curElem, network, maxSysCount);
            }
        }

        /// <summary>
        /// Seeks branch network from the given hot, cold and return starting branches.
        /// </summary>
        /// <param name="hotBranch">Network branch with flowing hot water.</param>
        /// <param name="coldBranch">Network branch with flowing cold water.</param>
        /// <param name="returnBranch">Network return branch.</param>
        /// <param name="branch">On output, this List contains all network elements of the given branches.
        /// Previous content is deleted before operation.</param> 
        /// <returns>true for success, false otherwise.</returns>
        protected Boolean seekWaterPipeBranch(List<Element> hotBranch, List<Element> coldBranch, List<Element> returnBranch, List<Element> branch)
        {
            Dictionary<ObjectId, Element> hotBranchDict = null;
            Dictionary<ObjectId, Element> shareBranchDict;
            Dictionary<ObjectId, Element> coldBranchDict;
            Dictionary<ObjectId, Element> returnBranchDict;
            shareBranchDict = null;
            List<Element> shareBranch;

            // The domain rule is limited to piping before the seeks, so the rule left by any
            // earlier call does not apply here.
            m_domainRule.clearConditions();
            m_domainRule.addCondition(Domain.DomainPiping);
            hotBranchDict = new Dictionary<ObjectId, Element>();
            coldBranchDict = new Dictionary<ObjectId, Element>();
            returnBranchDict = new Dictionary<ObjectId, Element>();
            // Each seek takes its list by ref, so the list may be replaced, and fills the matching
            // dictionary.
            seekOnePipeBranch(ref hotBranch, hotBranchDict);
            seekOnePipeBranch(ref coldBranch, coldBranchDict);
            seekOnePipeBranch(ref returnBranch, returnBranchDict);
            // Both merges use the hot dictionary as first argument, and shareBranch is then built
            // from that dictionary's values.
            mergeDictionaries(hotBranchDict, coldBranchDict);
            mergeDictionaries(hotBranchDict, returnBranchDict);
            shareBranch = new List<Element>(hotBranchDict.Values);

            // A leading pipe fitting or customer-connection element is dropped from each start
            // list, the same rule buildPipeBranch applies.
            if (hotBranch != null && hotBranch.Count > 0)
            {
                if (isPipeFittingOrNodeLink(hotBranch[0]) == true)
                {
                    hotBranch.RemoveAt(0);
                }
            }
            if (coldBranch != null && coldBranch.Count > 0)
            {
                if (isPipeFittingOrNodeLink(coldBranch[0]) == true)
                {
                    coldBranch.RemoveAt(0);
                }
            }
            if (returnBranch != null && returnBranch.Count > 0)
            {
                if (isPipeFittingOrNodeLink(returnBranch[0]) == true)
                {
                    returnBranch.RemoveAt(0);
                }
            }
            // The output is cleared, then filled in a fixed order: hot, cold, return, then the
            // shared elements.
            branch.Clear();
            branch.AddRange(hotBranch);
            branch.AddRange(coldBranch);
            branch.AddRange(returnBranch);
            branch.AddRange(shareBranch);

            return true;
        }

        /// <summary>
        /// Seeks branch network from the given starting branch.
        /// </summary>
        protected void seekBranch(CRevConnectorSet connectorSet, Dictionary<ObjectId, Element> branch, Dictionary<ObjectId, Element> equipments)
        {
            CRevConnectorSet curConnSet = null;
            m_seekBranchConns.Clear();
            m_seekBranchConns.Push(connectorSet);
            while (m_seekBranchConns.Count > 0)
            {
                curConnSet = m_seekBranchConns.Pop();
                seekBranchStep(curConnSet, branch, equipments);
            }
        }




        /// <summary> 
        /// To consider cases like terminals/radiators with double connections
        /// (Main-Main;Branch-Branch), shunts with one Main connection and (M,M,B)
        /// manifolds. </summary> 
        protected void dealWithShuntAndManifoldWhenSeekBranch(CRevDetailedElement revElement, CRevConnector currentConnector, ref Boolean isRadiatorEtc, ref CRevConnectorSet connectors)
        {
            CRevConnector conn;
            String curConnDesc;
            String elemConnDesc;
            CRevConnectorSet tmpConns = null;
            CRevConnector tmpConn = null;
            curConnDesc = null;
            conn = null;
            elemConnDesc = null;

            // shunt or radiator
            if ((revElement.category64 == (long)BuiltInCategory.OST_MechanicalEquipment && revElement.PartTypeQpd == (int)CrtDeviceType.Shunt) ||
                (revElement.category64 == (long)BuiltInCategory.OST_PlumbingFixtures && revElement.PartTypeQpd == (int)partClassId.RadiatorECCALLpartType))
            {
                // Entering through a secondary-circuit connector marks the element as
                // radiator-like and leaves connectors unchanged. If the connector is neither
                // secondary nor primary, both ref values stay as they were.
                if (currentConnector.isSecondaryCircuit == true)
                {
                    isRadiatorEtc = true;
                }
                else if (currentConnector.isPrimaryCircuit == true)
                {
                    isRadiatorEtc = false;
                    // Entering through the primary circuit replaces connectors with the element's
                    // secondary-circuit end connectors of the same system classification. If none
                    // match, connectors becomes an empty set.
                    tmpConns = revElement.endConnectors.secondaryCircuitConnectors().connectorsBySystemClassification(currentConnector.systemClassification());
                    connectors = new CRevConnectorSet();
                    if (tmpConns != null && tmpConns.size > 0)
                    {
                        foreach (CRevConnector conne in tmpConns)
                        {
                            tmpConn = conne;
                            connectors.addConnector(tmpConn);
                        }
                    }
                }
            }
            // Manifold
            else if (revElement.category64 == (long)BuiltInCategory.OST_PipeAccessory && revElement.PartTypeQpd == (int)GenericModelPartType.Manifold)
            {
                // The manifold role is read from the connector description text. Only
                // "Branch"/"branch" and "Main"/"main" are matched, so "BRANCH" is not. Branch is
                // tested first, so "Main branch" counts as branch.
                curConnDesc = currentConnector.connector.Description;
                if (string.IsNullOrEmpty(curConnDesc) == false)
                    {
                        // A null or empty description skips the whole block and leaves both ref
                        // values unchanged.
                        if (curConnDesc.Contains("Branch") || curConnDesc.Contains("branch"))
                        {
                            isRadiatorEtc = true;
                        }
                        else if (curConnDesc.Contains("Main") || curConnDesc.Contains("main"))
                        {
                            isRadiatorEtc = false;
                            CRevConnectorSet otherConns = revElement.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical);
                            connectors = new CRevConnectorSet();
                            // Non-electrical connectors are examined. Branch connectors of the
                            // same classification are all kept. Other main connectors of the same
                            // classification are kept only if they are supply-hydronic with
                            // direction Out or return-hydronic with direction In.
                            foreach (CRevConnector otherConn in otherConns)
                            {
                                conn = otherConn;
                                elemConnDesc = conn.connector.Description ?? string.Empty;
                                // A null description on another connector is read as empty, so
                                // that connector matches neither branch nor main and is skipped.
                                if (elemConnDesc.Contains("Branch") || elemConnDesc.Contains("branch"))
                                {
                                    if (conn.systemClassification() == currentConnector.systemClassification())
                                    {
                                        connectors.addConnector(conn);
                                        continue;
                                    }
                                }
                                // A branch connector with a different classification still falls
                                // through to this main test, because the continue above runs only
                                // on a match.
                                if (elemConnDesc.Contains("Main") || elemConnDesc.Contains("main"))
                                {
                                    if (conn.systemClassification() == currentConnector.systemClassification()
                                     && conn.connector.Id != currentConnector.connector.Id)
                                    {
                                        // Example: entering on a supply main whose partner supply
                                        // main flows Out adds that partner; a supply main flowing
                                        // In is not added.
                                        if (conn.connector.PipeSystemType == PipeSystemType.SupplyHydronic)
                                        {
                                            if (conn.connector.Direction == FlowDirectionType.Out)
                                                connectors.addConnector(conn);
                                        }
                                        else if (conn.connector.PipeSystemType == PipeSystemType.ReturnHydronic 
                                            && conn.connector.Direction == FlowDirectionType.In)
                                        {
                                            connectors.addConnector(conn);
                                        }

                                    }
                                }
                            }
                        }
                        else
                        {
                            // A description that names neither role is treated like a branch
                            // connection.
                            isRadiatorEtc = true;
                        }
                    }
            }
        }


        /// <summary>
        /// Builds an unrestricted duct network from the element and returns 0 if that fails;
        /// ahuElem is then left unchanged. Otherwise the result is 1, unless a mechanical-equipment
        /// element of the air-handling-unit part class has HVAC connectors. In that case the first
        /// such unit found is returned through ahuElem with its connector count, e.g. 4 connectors
        /// → 4.
        /// </summary>
        protected int checkDuctNetworkSystemCount(CRevElement revElement, ref CRevElement ahuElem)
        {
            CRevDetailedElement oneRevElem;
            CRevConnectorSet connSet;
            CRevNetworkNew branch = null;
            oneRevElem = null;
            connSet = null;


            branch = buildDuctNetwork(revElement, 0);
            if (branch == null)
            {
                return 0;
            }

            ahuElem = null;
            int maxSysCount = 1;

            foreach (CRevDetailedElement elem in branch.revElements)
            {
                oneRevElem = elem;
                if (oneRevElem.category64 != (long)BuiltInCategory.OST_MechanicalEquipment)
                {
                    continue;
                }

                if (oneRevElem.PartTypeQpd == (int)partClassId.air_handling_unitDuctFitPartType)
                {
                    connSet = oneRevElem.endConnectors.connectorsByDomain(Domain.DomainHvac);
                    if (connSet.size > 0)
                    {
                        maxSysCount = connSet.size;
                        ahuElem = oneRevElem;
                        break;
                    }
                }
            }
            return maxSysCount;
        }




        protected void addElementSystemsAsFilters(CRevElement revElement, Domain domain, Int32 maxSysCount)
        {
            List<ElementReference> sysRefList = null;

            sysRefList = elementSystemsAsFilters(revElement, domain);

            if (systemBehavior == SystemFilterMode.Systems)
            {
                // All or nothing: with maxSysCount 2 and an element on 3 systems, no filter is
                // added, not the first two.
                if (sysRefList.Count <= maxSysCount || maxSysCount == 0)
                {
                    addSystemFilter(sysRefList);
                }
            }
            else if (systemBehavior == SystemFilterMode.SystemTypes)
            {
                // Same rule as the Systems branch. The two modes differ only in what
                // elementSystemsAsFilters collects.
                if (sysRefList.Count <= maxSysCount || maxSysCount == 0)
                {
                    addSystemFilter(sysRefList);
                }
            }
            else
            {
                throw new InvalidOperationException("Used systemBehavior not supported");
            }
        }



        /// <summary>
        /// Returns how many references were newly added; duplicates add nothing to the count.
        /// </summary>
        protected Int32 addSystemFilter(List<ElementReference> sysRefList)
        {
            Int32 count = 0;

            foreach (ElementReference sysRef in sysRefList)
            {
                if (addSystemFilter(sysRef) == true)
                {
                    count++;
                }
            }
            return count;
        }




        protected Boolean addSystemFilter(ElementReference sysRef)
        {

            // Duplicates are detected through List.Contains, so they are judged by
            // ElementReference equality with a linear scan.
            if (m_systemFilter.Contains(sysRef))
            {
                return false;
            }
            m_systemFilter.Add(sysRef);
            return true;
        }




        protected List<ElementReference> elementSystemsAsFilters(CRevElement revElement, Domain domain)
        {
            CRevConnectorSet connectorSet;
            List<ElementReference> sysRefList = null;

            connectorSet = null;


            sysRefList = new List<ElementReference>();
            connectorSet = null;

            // A substation uses the dedicated substation connector filter when one is set; any
            // other element, or a substation with no such filter, uses the general filter.
            if (substationConnFilter != null 
                && revElement.category64 == (long)BuiltInCategory.OST_MechanicalEquipment
                && revElement.PartTypeQpd == (int)CrtDeviceType.Substation)
            {
                connectorSet = revElement.connectorSet(substationConnFilter);
            }
            else
            {
                connectorSet = revElement.connectorSet(filter);
            }

            if (systemBehavior == SystemFilterMode.Systems)
            {
                // Systems mode records the connected systems of the domain, each as a reference
                // built from its owning document and id.
                List<MEPSystem> systems = connectorSet.get_domainSystems(domain);
                foreach (MEPSystem system in systems)
                {
                    var sysRef = new ElementReference(system.Document, system.Id);
                    sysRefList.Add(sysRef);
                }
            }
            else if (systemBehavior == SystemFilterMode.SystemTypes)
            {
                // SystemTypes mode records system types instead, so elements on different systems
                // of the same type yield the same reference.
                List<MEPSystemType>  sysTypes = connectorSet.get_domainSystemTypes(domain);
                foreach (MEPSystemType sysType in sysTypes)
                {
                    var sysRef = new ElementReference(sysType.Document, sysType.Id);
                    sysRefList.Add(sysRef);
                }
            }
            else
            {
                throw new InvalidOperationException("Used systemBehavior not supported");
            }

            return sysRefList;
        }




        protected void processProgress(String msg)
        {
            if (m_progressArgs == null)
            {
                return;
            }

            // The counter increases on every call, but the event fires only when it reaches a
            // multiple of 5. Example: going 4→5 raises with this message, while 5→6 does not, and
            // its message is not kept.
            m_progressArgs.progress = m_progressArgs.progress + 1;
            if (m_progressArgs.progress % 5 == 0)
            {
                m_progressArgs.message = msg;
                raise_progressStepped(this, m_progressArgs);
            }
        }

        protected Boolean allowedConnector(CRevConnector con)
        {
            Boolean ret = false;

            // Only End, Curve and Physical connectors that are actually connected count; every
            // other connector type returns false.
            switch (con.connector.ConnectorType)
            {
                case ConnectorType.End:
                case ConnectorType.Curve:
                case ConnectorType.Physical:
                    if (con.connector.IsConnected == true)
                    {
                        ret = true;
                    }
                    break;
                default:
                    break;
            }


            return ret;
        }

       
        /// <summary>
        /// If the passed MEP elements are link instances and their
        /// ProjectInternalId's differ, they are connected by a downstream
        /// connector pair having zero distance by BelviLix NodeLinks.
        /// </summary>
        protected void checkConnectionNodeLinks(Element localLink, Element remoteLink)
        {
            // Forwards to the three-argument overload with false as the third argument.
            checkConnectionNodeLinks(localLink, remoteLink, false);
        }

        protected static Boolean isPipeFittingOrNodeLink(Element firstElem)
        {
            CRevElement rvtElem = null;

            if (firstElem != null)
            {
                // A null element returns false. Pipe fittings return true. Mechanical equipment
                // returns true only for the customer-connection part class. Every other category
                // returns false.
                Int64 cat = firstElem.CategoryOf64();
                if (cat == (long)BuiltInCategory.OST_PipeFitting)
                {
                    return true;
                }
                else if (cat == (long)BuiltInCategory.OST_MechanicalEquipment)
                {
                    // The temporary wrapper is disposed by the using block on both return paths.
                    using (rvtElem = new CRevElement(firstElem))
                    {
                        if (rvtElem.PartTypeQpd != (int)partClassId.PIR_CustomerConnection)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }

            return false;
        }






        protected static Dictionary<ObjectId, Element> createElementDictionary(List<Element> elems)
        {
            Dictionary<ObjectId, Element> elemDict = null;

            elemDict = new Dictionary<ObjectId, Element>();
            // Keys are database ids. When an id appears twice, the first element is kept and later
            // ones are ignored. An empty list gives an empty dictionary.
            foreach (Element el in elems)
            {
                ObjectId elKey = el.GetObjectId(ObjectIdScope.DbId);
                if (elemDict.ContainsKey(elKey) == false)
                {
                    elemDict.Add(elKey, el);
                }
            }

            return elemDict;
        }




        protected static Boolean removeElemsFromDict(Dictionary<ObjectId, Element> elemDict, List<Element> removedElems)
        {
            Boolean ret;
            ret = false;

            foreach (Element el in removedElems)
            {
                ObjectId elKey = el.GetObjectId(ObjectIdScope.DbId);
                // The non-short-circuit | is required here: with ||, removal would stop being
                // attempted after the first hit, and the rest of the list would stay in the
                // dictionary. The result is true if at least one id was removed.
                ret = ret | elemDict.Remove(elKey);
            }

            return ret;
        }




        protected static Boolean haveSameKeys(Dictionary<ObjectId, Element> elemDict, Dictionary<ObjectId, Element> elemDict2)
        {
            // Equal counts plus every key of the first found in the second means the key sets are
            // identical, since dictionary keys are unique. Values are not compared.
            if (elemDict.Count != elemDict2.Count)
                return false;

            foreach (ObjectId key in elemDict.Keys)
            {
                if (elemDict2.ContainsKey(key) == false)
                    return false;
            }
            return true;
        }

        #region Used variables

        /// <summary>
        /// Selects whether filters are systems or system types; any other value makes
        /// elementSystemsAsFilters throw InvalidOperationException.
        /// </summary>
        private SystemFilterMode m_systemBehavior;



        private Boolean m_passTroughMechEquip;

        private SystemRuleForPartClassNew m_allowAllSystemsRule;

        private Boolean m_dealWithShuntAndManifoldForBranchCopy;



        private Boolean m_sortedNetwork;



        /// <summary>
        /// The general connector filter used by elementSystemsAsFilters when the substation filter
        /// does not apply.
        /// </summary>
        private CRevElementFilter m_filter;

        /// <summary>
        /// Used only for substation mechanical equipment, and only when it is not null.
        /// </summary>
        private CRevElementFilter m_substationConnFilter;



        private Boolean m_projectLinksSupported;



        private Boolean m_thisDocumentOnly;



        private Boolean m_insideGroup;
        private Boolean m_oneBranchEnough;
        private int m_maxCount;

        #endregion

        #region Public members and properties

        /// <summary>
        /// Read by both addElementSystemsAsFilters and elementSystemsAsFilters, so it must stay the
        /// same across one buildNetwork call.
        /// </summary>
        public SystemFilterMode systemBehavior { get { return m_systemBehavior; } set { m_systemBehavior = value; } }



        public Boolean passTroughMechEquip { get { return m_passTroughMechEquip; } set { m_passTroughMechEquip = value; } }



        public SystemRuleForPartClassNew allowAllSystemsRule { get { return m_allowAllSystemsRule; } set { m_allowAllSystemsRule = value; } }



        public Boolean dealWithShuntAndManifoldForBranchCopy { get { return m_dealWithShuntAndManifoldForBranchCopy; } set { m_dealWithShuntAndManifoldForBranchCopy = value; } }



        public Boolean sortedNetwork { get { return m_sortedNetwork; } set { m_sortedNetwork = value; } }



        public CRevElementFilter filter { get { return m_filter; } set { m_filter = value; } }

        /// <summary>
        /// Left null by the constructor, which keeps substations on the general filter until this
        /// is set.
        /// </summary>
        public CRevElementFilter substationConnFilter { get { return m_substationConnFilter; } set { m_substationConnFilter = value; } }



        public Boolean projectLinksSupported { get { return m_projectLinksSupported; } set { m_projectLinksSupported = value; } }



        /// <summary>
        /// Builds up a network only within current document (file). Project links will be excluded.
        /// </summary>
        public Boolean thisDocumentOnly { get { return m_thisDocumentOnly; } set { m_thisDocumentOnly = value; } }


        public Boolean insideGroup { get { return m_insideGroup; } set { m_insideGroup = value; } }

        public Boolean oneBranchEnough { get { return m_oneBranchEnough; } set { m_oneBranchEnough = value; } }

        public int maxCount { get { return m_maxCount; } set { m_maxCount = value; } }

        #endregion
    }
}
