using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using ObjectId = Welvidor.RevitAPI.Element.ObjectId;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevNetWorkBuilderNew
    {
        /// <summary>
        /// Collects into a new network every element reachable from the element through
        /// connected connectors of the domains that the filter and the system filters let through.
        /// </summary>
        protected bool buildNetwork(ref CRevNetworkNew network, CRevElement revElement, List<Domain> domains, int maxSysCount)
        {
            m_domainRule.clearConditions();
            foreach (Domain domain in domains)
                m_domainRule.addCondition(domain);
            network = new CRevNetworkNew();
            seekNetwork(revElement, network, maxSysCount);
            return network.elemCount > 0;
        }

        /// <summary>
        /// Adds the element to the network and queues its neighbours not yet in it.
        /// </summary>
        protected void seekNetworkStep(CRevElement elem, CRevNetworkNew network, int maxSysCount)
        {
            if (network.containsElement(elem.ApiElement))
                return;
            if (m_filter != null && !m_filter.allowElement(elem))
                return;
            network.addElement(elem.ApiElement);
            processProgress(string.Empty);
            // Mechanical equipment ends the walk unless it may be passed through.
            if (!m_passTroughMechEquip && network.elemCount > 1 && elem.category64 == (long)BuiltInCategory.OST_MechanicalEquipment)
                return;
            foreach (CRevConnector con in elem.endConnectors)
            {
                if (!followConnector(con))
                    continue;
                CRevElement neighbour = con.neighbourElement();
                if ((bool)neighbour && !network.containsElement(neighbour.ApiElement))
                    m_seekElements.Push(neighbour);
            }
        }

        /// <summary>
        /// The branch from the picked start elements: the start elements and all elements
        /// reached from them, into the dictionary. A fitting or node link picked first is the
        /// junction to the main, and the walk does not go on through it.
        /// </summary>
        protected void seekOnePipeBranch(ref List<Element> start, Dictionary<ObjectId, Element> branch)
        {
            var equipments = new Dictionary<ObjectId, Element>();
            seekOneBranch(start, branch, equipments);
            mergeDictionaries(branch, equipments);
        }

        private void seekOneBranch(List<Element> start, Dictionary<ObjectId, Element> branch, Dictionary<ObjectId, Element> equipments)
        {
            if (start == null || start.Count == 0)
                return;
            foreach (Element el in start)
            {
                ObjectId key = el.GetObjectId(ObjectIdScope.DbId);
                if (!branch.ContainsKey(key))
                    branch.Add(key, el);
            }
            // A duct fitting picked first is the junction to the main too (buildDuctBranch drops it).
            int first = isPipeFittingOrNodeLink(start[0]) || start[0].CategoryOf64() == (long)BuiltInCategory.OST_DuctFitting ? 1 : 0;
            for (int i = first; i < start.Count; i++)
                seekBranch(new CRevElement(start[i]).endConnectors, branch, equipments);
        }

        /// <summary>
        /// Follows the connectors of the set: a neighbour not yet seen joins the branch and its
        /// connectors are followed in turn; mechanical equipment is kept apart and not passed
        /// unless the builder may pass through it.
        /// </summary>
        protected void seekBranchStep(CRevConnectorSet connectorSet, Dictionary<ObjectId, Element> branch, Dictionary<ObjectId, Element> equipments)
        {
            foreach (CRevConnector con in connectorSet)
            {
                if (!followConnector(con))
                    continue;
                CRevElement neighbour = con.neighbourElement();
                if (!(bool)neighbour)
                    continue;
                ObjectId key = neighbour.ApiElement.GetObjectId(ObjectIdScope.DbId);
                if (branch.ContainsKey(key) || equipments.ContainsKey(key))
                    continue;
                if (m_filter != null && !m_filter.allowElement(neighbour))
                    continue;
                if (neighbour.category64 == (long)BuiltInCategory.OST_MechanicalEquipment)
                {
                    equipments.Add(key, neighbour.ApiElement);
                    if (!m_passTroughMechEquip)
                        continue;
                }
                else
                {
                    branch.Add(key, neighbour.ApiElement);
                }
                processProgress(string.Empty);
                m_seekBranchConns.Push(neighbour.endConnectors);
            }
        }

        /// <summary>
        /// The supply and return branches from their picked start elements, with the elements
        /// they share once, into the list (cleared first).
        /// </summary>
        protected bool seekPipeBranch(List<Element> branchStart1, List<Element> branchStart2, List<Element> branch)
        {
            m_domainRule.clearConditions();
            m_domainRule.addCondition(Domain.DomainPiping);
            var dict1 = new Dictionary<ObjectId, Element>();
            var dict2 = new Dictionary<ObjectId, Element>();
            seekOnePipeBranch(ref branchStart1, dict1);
            seekOnePipeBranch(ref branchStart2, dict2);
            mergeDictionaries(dict1, dict2);
            // The picked junctions to the main are not part of the branch.
            if (branchStart1 != null && branchStart1.Count > 0 && isPipeFittingOrNodeLink(branchStart1[0]))
                dict1.Remove(branchStart1[0].GetObjectId(ObjectIdScope.DbId));
            if (branchStart2 != null && branchStart2.Count > 0 && isPipeFittingOrNodeLink(branchStart2[0]))
                dict1.Remove(branchStart2[0].GetObjectId(ObjectIdScope.DbId));
            branch.Clear();
            branch.AddRange(dict1.Values);
            return true;
        }

        /// <summary>
        /// A network of the branch from the picked start elements; equipment met on the way is
        /// included when asked.
        /// </summary>
        protected bool buildBranch(ref CRevNetworkNew network, List<Element> branchStart, bool incEquipments, bool showProgress)
        {
            var branch = new Dictionary<ObjectId, Element>();
            var equipments = new Dictionary<ObjectId, Element>();
            seekOneBranch(branchStart, branch, equipments);
            if (branchStart != null && branchStart.Count > 0 && isPipeFittingOrNodeLink(branchStart[0]))
                branch.Remove(branchStart[0].GetObjectId(ObjectIdScope.DbId));
            if (incEquipments)
                mergeDictionaries(branch, equipments);
            network = new CRevNetworkNew(new List<Element>(branch.Values), showProgress);
            return network.elemCount > 0;
        }

        /// <summary>Adds to the first dictionary the entries of the second it lacks.</summary>
        protected static void mergeDictionaries(Dictionary<ObjectId, Element> elemDict, Dictionary<ObjectId, Element> elemDict2)
        {
            foreach (KeyValuePair<ObjectId, Element> pair in elemDict2)
            {
                if (!elemDict.ContainsKey(pair.Key))
                    elemDict.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// A connected connector the filter allows and, when systems are filtered, of one of the
        /// filtered systems (or system types).
        /// </summary>
        private bool followConnector(CRevConnector con)
        {
            if (!allowedConnector(con))
                return false;
            if (m_filter != null && !m_filter.allowConnector(con))
                return false;
            if (m_systemFilter.Count == 0)
                return true;
            MEPSystem system = con.connector.MEPSystem;
            if (system == null)
                return true;
            ElementReference sysRef = systemBehavior == SystemFilterMode.SystemTypes
                ? new ElementReference(system.Document, system.GetTypeId())
                : new ElementReference(system.Document, system.Id);
            return m_systemFilter.Contains(sysRef);
        }
    }
}
