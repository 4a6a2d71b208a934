/*
 * Holds a set of Revit elements as one network, keyed by each element's global ObjectId, along
 * with the MEP systems and documents gathered from them as they are added. Elements enter through
 * addElement, which rejects duplicates and elements that failed initialisation, then records the
 * systems of the element's non-piping end connectors and its owner document. The query methods
 * scan the stored detailed elements by category, part class, connectors or document.
 * getExternalNeighbours walks the connections to find elements outside the set. The static helpers
 * build temporary networks through CRevNetWorkBuilderNew to test for a category or to split an
 * element list into separate connected networks.
 */
namespace Welvidor.BelviLix.Interop.Calculation
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Welvidor.BelviLix.Common.Element;
    using Welvidor.RevitAPI.Element;

    public class CRevNetworkNew : IElementProviderGeneric<CRevDetailedElement>
    {
        public CRevNetworkNew(List<Element> eList, bool useProgressBar)
        {
            init(eList, useProgressBar);
        }

        public CRevNetworkNew(List<Element> eList)
        {
            init(eList, true);
        }

        /// <summary>
        /// The copy holds the same CRevDetailedElement and MEPSystem object references as the
        /// source, in new dictionaries, so changes to an element object show in both networks but
        /// adding or removing entries affects only one.
        /// </summary>
        public CRevNetworkNew(CRevNetworkNew obj)
        {
            init();
            foreach (KeyValuePair<ObjectId, CRevDetailedElement> kv in obj.m_revElemDict)
            {
                ObjectId id = kv.Key;
                m_revElemDict.Add(id, kv.Value);
            }

            foreach (KeyValuePair<ObjectId, MEPSystem> kv in obj.m_systems)
            {
                ObjectId id = kv.Key;
                m_systems.Add(id, kv.Value);
            }

            foreach (Document doc in obj.m_documentRange)
            {
                m_documentRange.Insert(doc);
            }
        }

        public CRevNetworkNew()
        {
            init();
        }

        /// <summary>
        /// Builds a new list on each read by going through revElements, which is itself a fresh
        /// copy of the dictionary values, so callers may change the list without touching the
        /// network.
        /// </summary>
        public List<Element> elements { get
            {
                List<Element> elementList = new List<Element>();
                foreach (CRevDetailedElement revElem in revElements)
                {
                    elementList.Add(revElem.element);
                }
                return elementList;
            }
        }

        public List<ElementId> elementIds {
            get
            {
                List<ElementId> elementList = new List<ElementId>();
                foreach (CRevDetailedElement revElem in m_revElemDict.Values)
                    elementList.Add(revElem.element.Id);

                return elementList;
            }
        }

        /// <summary>
        /// Each read allocates a new list, so loops over it can call addElement or removeElement
        /// without breaking enumeration of the dictionary.
        /// </summary>
        public List<CRevDetailedElement> revElements => new List<CRevDetailedElement>(m_revElemDict.Values);
        public int elemCount => m_revElemDict.Count;

        /// <summary>Gets the elements with their ObjectId.</summary>
        /// <value>The elements and ObjectIds.</value>
        public virtual Dictionary<ObjectId, CRevDetailedElement> ElementsWithObjectId => m_revElemDict;

        /// <summary>Gets the elements.</summary>
        /// <value>The elements.</value>
        public virtual IEnumerable<Element> Elements => elements;

        public DocumentSet documentRange => m_documentRange;

        /// <summary>
        /// The key is the global ObjectId, so adding the same element twice returns false the
        /// second time. Elements whose initOk is false are rejected before anything is stored. On
        /// success the systems come only from non-piping end connectors, and the owner document
        /// goes into documentRange.
        /// </summary>
        public bool addElement(CRevDetailedElement revElem)
        {
            bool result;
            ObjectId id = revElem.element.GetObjectId(ObjectIdScope.Global);
            if (m_revElemDict.ContainsKey(id))
            {
                result = false;
            }
            else if (revElem.initOk)
            {
                m_revElemDict.Add(id, revElem);
                addSystems(revElem.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).mepSystems);
                m_documentRange.Insert(revElem.OwnerDocument);
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns false without calling the factory when the element is no longer valid. An
        /// InvalidObjectException thrown while the detailed element is being created is also turned
        /// into false.
        /// </summary>
        public bool addElement(Element elem)
        {
            bool result;
            CRevDetailedElement revDetailedElem = null;
            if (!elem.IsValidObject)
            {
                result = false;
            }
            else
            {
                try
                {
                    revDetailedElem = CRevElementFactory.instance.createDetailedElement(elem);
                    result = addElement(revDetailedElem);
                }
                catch (Autodesk.Revit.Exceptions.InvalidObjectException)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when at least one element was added. For example, three elements of which
        /// two are already present give a count of 1 and so true. An empty list gives false.
        /// </summary>
        public bool addElementRange(List<CRevDetailedElement> revElems)
        {
            int addedCount = 0;
            foreach (CRevDetailedElement revElem in revElems)
            {
                addedCount += addElement(revElem) ? 1 : 0;
            }

            return addedCount > 0;
        }

        /// <summary>Adds the element range.</summary>
        /// <param name="elems">The elements.</param>
        public bool addElementRange(List<Element> elems)
        {
            int addedCount = 0;
            foreach (Element elem in elems)
            {
                addedCount += addElement(elem) ? 1 : 0;
            }

            return addedCount > 0;
        }

        /// <summary>
        /// The two Clear calls empty the objects that documentRange may already have handed out,
        /// and init then replaces all three containers. A dictionary obtained earlier through
        /// ElementsWithObjectId keeps its old contents.
        /// </summary>
        public void clear()
        {
            m_systems.Clear();
            m_documentRange.Clear();
            init();
        }

        /// <summary>Determines whether [contains element] [the specified elem].</summary>
        /// <param name="elem">The elem.</param>
        public bool containsElement(Element elem)
        {
            bool result;
            if (elem != null && elem.IsValidObject)
            {
                ObjectId id = elem.GetObjectId(ObjectIdScope.Global);
                result = containsElement(id);
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>Determines whether [contains element] [the specified elem ID].</summary>
        /// <param name="elemId">The elem ID.</param>
        public bool containsElement(ObjectId elemId)
        {
            return m_revElemDict.ContainsKey(elemId);
        }

        /// <summary>
        /// Both sides are compared as long values: the category against category64 and the part
        /// class against PartTypeQpd. It stops at the first element that matches.
        /// </summary>
        public bool containsPartClassId(BuiltInCategory cat, CQpd.partClassId pcId)
        {
            foreach (CRevDetailedElement revElem in revElements)
            {
                if (revElem.category64 == (long)cat && revElem.PartTypeQpd == (long)pcId)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the first element that has a family instance whose PartType is Union and that
        /// also has an electrical connector. Elements without a family instance are skipped.
        /// </summary>
        public bool containsCablePacketUnion()
        {
            CRevDetailedElement revElem = null;
            PartType type;
            foreach (CRevDetailedElement obj  in revElements)
            {
                revElem = obj;
                if (!(revElem.famInstance is null))
                {
                    type = revElem.famInstance.PartType();
                    if (type == PartType.Union && !(revElem.electricalConnector is null))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each system's type is looked up in that system's own document. Systems with a null or
        /// invalid type id, or whose type element is not an MEPSystemType, are skipped, so only
        /// resolvable types are checked for the classification.
        /// </summary>
        public bool containsSystemClassification(MEPSystemClassification sysClass)
        {
            ElementId id = null;
            MEPSystemType electricalSystem = null;
            foreach (KeyValuePair<ObjectId, MEPSystem> kv in m_systems)
            {
                id = kv.Value.GetTypeId();
                if (id is null || id.Equals(ElementId.InvalidElementId))
                    continue;
                electricalSystem = kv.Value.Document.GetElement(id) as MEPSystemType;
                if (electricalSystem is null)
                    continue;
                if (electricalSystem.SystemClassification == sysClass)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Results are simply joined in category order, so a category listed twice adds its
        /// elements twice.
        /// </summary>
        public List<CRevDetailedElement> elementsByCategories(List<BuiltInCategory> categories)
        {
            List<CRevDetailedElement> retList = new List<CRevDetailedElement>();
            foreach (BuiltInCategory cat in categories)
            {
                retList.AddRange(elementsByCategory(cat));
            }

            return retList;
        }

        /// <summary>
        /// Only elements that are still valid objects are returned. The category is compared as a
        /// long against category64.
        /// </summary>
        public List<CRevDetailedElement> elementsByCategory(BuiltInCategory category)
        {
            bool valid = true;
            CRevDetailedElement el = null;
            List<CRevDetailedElement> retList = new List<CRevDetailedElement>();
            foreach (CRevDetailedElement obj in revElements)
            {
                el = obj;
                if (el.element.IsValidObject == valid && el.category64 == (long)category)
                {
                    retList.Add(el);
                }
            }

            return retList;
        }

        /// <summary>
        /// Applies the same validity and category checks as elementsByCategory, plus the part class
        /// compared against PartTypeQpd.
        /// </summary>
        public List<CRevDetailedElement> elementsByPartClass(BuiltInCategory category, CQpd.partClassId pcId)
        {
            bool valid = true;
            CRevDetailedElement el = null;
            List<CRevDetailedElement> retList = new List<CRevDetailedElement>();
            foreach (CRevDetailedElement obj in revElements)
            {
                el = obj;
                if (el.element.IsValidObject == valid &&
                    el.category64 == (long)category &&
                    el.PartTypeQpd == (long)pcId)
                {
                    retList.Add(el);
                }
            }
            return retList;
        }

        /// <summary>
        /// An element is kept when the count of its horizontal non-piping connectors equals the
        /// count of all its non-piping connectors, that is, when every connector that remains after
        /// removing piping is horizontal.
        /// </summary>
        public List<CRevDetailedElement> elementsByHorizontalConnectors()
        {
            bool valid = true;
            CRevDetailedElement el = null;
            CRevConnectorSet connectors = null;
            List<CRevDetailedElement> retList = new List<CRevDetailedElement>();
            foreach (CRevDetailedElement obj in revElements)
            {
                el = obj;
                if (el.element.IsValidObject == valid)
                {
                    connectors = el.endConnectors.connectorsExcludingDomain(Domain.DomainPiping);
                    if (connectors.horizontalConnectors().size == connectors.size)
                    {
                        retList.Add(el);
                    }
                }
            }

            return retList;
        }

        public CRevDetailedElement elementById(ObjectId id)
        {
            if (m_revElemDict.ContainsKey(id))
            {
                return m_revElemDict[id];
            }

            return null;
        }

        /// <summary>
        /// Succeeds only when the stored object's runtime type is exactly CRevProductElement, so
        /// subclasses do not match. element is assigned before its truth test, so it can be set
        /// even when false is returned. product is written only on success.
        /// </summary>
        public bool getProduct(ObjectId elemId, ref CRevProductElement element, ref CRevProduct product)
        {
            CRevDetailedElement revElem = null;
            if (m_revElemDict.ContainsKey(elemId))
            {
                revElem = m_revElemDict[elemId];
                if (revElem.GetType() == typeof(CRevProductElement))
                {
                    element = revElem as CRevProductElement;
                    if ((bool)element)
                    {
                        product = element.product;
                        return true;
                    }
                }
            }

            return false;
        }

        List<Element> getExternalNeighbours(bool onlyCurves, CRevElement neighbor, CRevElement current)
        {
            return getExternalNeighbours(onlyCurves, neighbor, current, new HashSet<ObjectId>());
        }

        /// <summary>
        /// Operator precedence makes the test ContainsKey || (onlyCurves &amp;&amp; !isCurve).
        /// Elements inside the network, and non-curve elements when onlyCurves is set, are passed
        /// through, and the walk continues to their neighbours. Any other neighbour is returned as
        /// external. For example, with onlyCurves true, a path from B through an outside fitting F
        /// to pipe P returns P. With onlyCurves false it returns F.
        /// </summary>
        private List<Element> getExternalNeighbours(bool onlyCurves, CRevElement neighbor, CRevElement current, HashSet<ObjectId> visited)
        {
            List<Element> retList = new List<Element>();
            ObjectId id = neighbor.element.GetObjectId(ObjectIdScope.Global);
            if (m_revElemDict.ContainsKey(id) || onlyCurves && !neighbor.isCurve())
            {
                // The visited set stops loops from recursing forever. It only covers one starting
                // neighbour, so the same pass-through element can be walked again from another
                // start.
                if (!visited.Add(id))
                {
                    return retList;
                }

                // The Id64 of the element we came from is passed on to neighbourElements for each
                // step of the walk.
                foreach (Element el in neighbor.neighbourElements(current.Id64))
                {
                    retList.AddRange(getExternalNeighbours(onlyCurves, new CRevElement(el), neighbor, visited));
                }
            }
            else
            {
                retList.Add(neighbor.element);
            }

            return retList;
        }

        /// <summary>
        /// Each stored element's neighbours are fetched with 0L and walked one by one. An outside
        /// element reachable from several members is added once for each path, so the list can
        /// contain repeats.
        /// </summary>
        public List<Element> getExternalNeighbours(bool onlyCurves)
        {
            CRevElement revElem = null;
            List<Element> retList = new List<Element>();
            foreach (CRevDetailedElement obj in m_revElemDict.Values)
            {
                revElem = obj;
                foreach (Element neighb in revElem.neighbourElements(0L))
                {
                    retList.AddRange(getExternalNeighbours(onlyCurves, new CRevElement(neighb), revElem));
                }
            }
            return retList;
        }

        /// <summary>Removes the external neighbour connectors.</summary>
        public virtual void removeExternalNeighbourConnectors()
        {
            List<Connector> connList = new List<Connector>();
            using (CRevThreadedProgressBar cb = new CRevThreadedProgressBar())
            {
                cb.start(0, m_revElemDict.Values.Count, 1, "", "", false);
                foreach (CRevDetailedElement revEl in revElements)
                {
                    foreach (CRevConnector c in revEl.endNeighbours)
                    {
                        ObjectId id = c.owner.GetObjectId(ObjectIdScope.Global);
                        if (m_revElemDict.ContainsKey(id))
                        {
                            connList.Add(c.connector);
                        }
                    }

                    string t = CRevString.localStr(22526, "Validating connections...");
                    cb.step(t);
                    // endNeighbours is rebuilt only when some connectors were dropped. An
                    // unchanged count leaves the set untouched.
                    if (connList.Count != revEl.endNeighbours.size)
                    {
                        revEl.endNeighbours.clear();
                        revEl.endNeighbours.addConnectors(connList);
                    }

                    // The buffer is reused for the next element, so it must be emptied here or
                    // connectors would carry over.
                    connList.Clear();
                }
            }
        }

        public bool removeElement(CRevDetailedElement revElem)
        {
            return removeElement(revElem.element);
        }

        /// <summary>
        /// A deleted or invalid element can't be removed through this path, because its ObjectId
        /// can't be computed. Only the element dictionary changes: systems and documents recorded
        /// when the element was added stay.
        /// </summary>
        public bool removeElement(Element elem)
        {
            bool result;
            if ((elem is null) || !elem.IsValidObject)
            {
                result = false;
            }
            else
            {
                ObjectId id = elem.GetObjectId(ObjectIdScope.Global);
                if (!m_revElemDict.ContainsKey(id))
                {
                    result = false;
                }
                else
                {
                    bool res = m_revElemDict.Remove(id);
                    result = res;
                }
            }

            return result;
        }

        /// <summary>
        /// Swaps the entry under id for detElem under its own global ObjectId. The swap is refused
        /// when id is absent or when the new id is already present. If the new element has the same
        /// id as the old one, the second check also returns false. Systems and documents are not
        /// updated.
        /// </summary>
        public virtual bool replacePart(ObjectId id, CRevDetailedElement detElem)
        {
            bool result;
            if (!m_revElemDict.ContainsKey(id))
            {
                result = false;
            }
            else
            {
                ObjectId newId = detElem.element.GetObjectId(ObjectIdScope.Global);
                if (m_revElemDict.ContainsKey(newId))
                {
                    result = false;
                }
                else
                {
                    m_revElemDict.Remove(id);
                    m_revElemDict.Add(newId, detElem);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a temporary network from the reference element. The electrical domain is tried
        /// before HVAC, and an element with neither domain gives false. The built network is then
        /// scanned for the first element of the category.
        /// </summary>
        public static bool containsCategory(CRevElement referenceElem, BuiltInCategory category)
        {
            CRevNetworkNew network = null;
            List<Element> elemList = new List<Element>();
            network = null;
            elemList = null;
            if (referenceElem.endConnectors.hasDomain(Domain.DomainElectrical))
            {
                network = new CRevNetWorkBuilderNew().buildNetwork(referenceElem, Domain.DomainElectrical, 0);
            }
            else if (referenceElem.endConnectors.hasDomain(Domain.DomainHvac))
            {
                network = new CRevNetWorkBuilderNew().buildDuctNetwork(referenceElem);
            }

            bool result;
            if (network is null)
            {
                result = false;
            }
            else
            {
                elemList = network.elements;
                foreach (Element el in elemList)
                {
                    if (ElementBase.CategoryOf64(el) == (long)category)
                    {
                        result = true;
                        return result;
                    }
                }

                result = false;
            }

            return result;
        }

        /// <summary>
        /// Repeatedly takes the first remaining element and builds a network from it in the domain
        /// of its first non-piping connector. Every element that network contains is then removed
        /// from the working list, so each input element ends up in the first network that reaches
        /// it.
        /// </summary>
        public static List<CRevNetworkNew> splitElementsToNetworks(List<Element> elems)
        {
            List<ElementId> elemIds = new List<ElementId>();
            foreach (Element item in elems)
            {
                elemIds.Add(item.Id);
            }
            CRevElement revElem = null;
            CRevElementIdFilterRule rule = new CRevElementIdFilterRule(elemIds);
            CRevNetWorkBuilderNew netBuilder = new CRevNetWorkBuilderNew();
            // The builder's filter gets a rule made from the input element IDs before any network
            // is built.
            netBuilder.filter.addRule(rule);
            List<CRevNetworkNew> retList = new List<CRevNetworkNew>();
            List<Element> clone = new List<Element>();
            clone.AddRange(elems);
            CRevNetworkNew network = null;
            List<Element> clone2 = null;
            Element el = null;
            ObjectId id = null;
            while (clone.Count != 0)
            {
                revElem = new CRevElement(clone[0]);
                network = netBuilder.buildNetwork(revElem, revElem.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).connectorAt(0).connector.Domain, 0);
                retList.Add(network);
                clone2 = new List<Element>();
                // The loop runs over a snapshot, because removing from a List<T> while enumerating
                // it throws InvalidOperationException.
                clone2.AddRange(clone);
                foreach (Element obj in clone2)
                {
                    el = obj;
                    id = el.GetObjectId(ObjectIdScope.Global);
                    if (network.containsElement(id))
                    {
                        clone.Remove(el);
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Keeps only truthy, valid elements that belong to doc. Duplicates with the same UniqueId
        /// are collapsed to the first one seen. The result follows the dictionary's value order.
        /// </summary>
        public static List<CRevDetailedElement> elemsOfDocument(Document doc, List<CRevDetailedElement> list)
        {
            CRevDetailedElement revElem = null;
            Dictionary<string, CRevDetailedElement> dict = new Dictionary<string, CRevDetailedElement>();
            revElem = null;
            List<CRevDetailedElement> retList = null;
            string key = null;
            retList = null;
            dict = new Dictionary<string, CRevDetailedElement>();
            foreach (CRevDetailedElement obj in list)
            {
                revElem = obj;
                if ((bool)revElem && revElem.element.IsValidObject && isFromDoc(revElem, doc))
                {
                    key = revElem.element.UniqueId;
                    if (!dict.ContainsKey(key))
                    {
                        dict.Add(key, revElem);
                    }
                }
            }

            retList = new List<CRevDetailedElement>(dict.Values.Count);
            retList.AddRange(dict.Values);
            return retList;
        }

        public List<CRevDetailedElement> elemsOfDocument(Document doc)
        {
            return elemsOfDocument(doc, revElements);
        }

        /// <summary>
        /// A null element or document gives false. Otherwise the element's Document is compared
        /// with doc through Equals.
        /// </summary>
        public static bool isFromDoc(Element elem, Document doc)
        {
            bool result;
            if ((elem is null) || (doc is null))
            {
                result = false;
            }
            else
            {
                result = elem.Document.Equals(doc);
            }

            return result;
        }

        public static bool isFromDoc(CRevDetailedElement rElem, Document doc)
        {
            return (bool)rElem && doc != null && isFromDoc(rElem.ApiElement, doc);
        }

        /// <summary>
        /// Keyed by the system's global ObjectId, so a system shared by several elements is stored
        /// once.
        /// </summary>
        protected bool addSystem(MEPSystem system)
        {
            bool result;
            ObjectId id = system.GetObjectId(ObjectIdScope.Global);
            if (m_systems.ContainsKey(id))
            {
                result = false;
            }
            else
            {
                m_systems.Add(id, system);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns true when at least one system was new.
        /// </summary>
        protected bool addSystems(List<MEPSystem> systems)
        {
            int addedCount = 0;
            foreach (MEPSystem system in systems)
            {
                addedCount += addSystem(system) ? 1 : 0;
            }

            return addedCount > 0;
        }

        /// <summary>
        /// Allocates fresh containers before any element is added, because addElement writes into
        /// all three. Elements the factory returns that addElement rejects are dropped silently.
        /// </summary>
        protected void init(List<Element> eList, bool useProgressBar)
        {
            CRevDetailedElement revElem = null;
            revElem = null;
            m_revElemDict = new Dictionary<ObjectId, CRevDetailedElement>();
            m_systems = new Dictionary<ObjectId, MEPSystem>();
            m_documentRange = new DocumentSet();
            List<CRevDetailedElement> revList = CRevElementFactory.convertToRevDetailElements(eList, useProgressBar);
            foreach (CRevDetailedElement obj in revList)
            {
                revElem = obj;
                addElement(revElem);
            }
        }

        protected void init()
        {
            m_revElemDict = new Dictionary<ObjectId, CRevDetailedElement>();
            m_systems = new Dictionary<ObjectId, MEPSystem>();
            m_documentRange = new DocumentSet();
        }

        /// <summary>
        /// Returns null when the index is out of range, when the element is falsy, or when the
        /// element does not have exactly two non-piping connectors. For example, with list [A, B]
        /// and A's connector 0 leading to B, index 0 returns connector 1. The result depends on the
        /// order of revElements.
        /// </summary>
        protected CRevConnector startConnectorAt(int index)
        {
            CRevConnector connector = null;
            CRevElement startEl = null;
            CRevElement endEl = null;
            List<CRevDetailedElement> list = null;
            CRevConnectorSet connectors = null;
            connector = null;
            startEl = null;
            endEl = null;
            list = revElements;
            if (index >= 0 && list.Count > index)
            {
                startEl = list[index];
                if (!(bool)startEl)
                {
                    return null;
                }

                connectors = startEl.endConnectors.connectorsExcludingDomain(Domain.DomainPiping);
                if (connectors.size != 2)
                {
                    return null;
                }
                // list[index + 1] is read only when the start element is not the last one.
                if (list.Count > index + 1)
                {
                    endEl = list[index + 1];
                    // Among the start element's two connectors, it picks the one that does not
                    // point at the next element in the list.
                    CRevConnector cr = connectors.connectorAt(0);
                    if (cr.neighbourElement().ElemID != endEl.ElemID)
                    {
                        connector = cr;
                    }
                    else
                    {
                        connector = connectors.connectorAt(1);
                    }
                }
                else
                {
                    connector = connectors.connectorAt(0);
                }
            }
            return connector;
        }

        /// <summary>
        /// Maps the global ObjectId to the detailed element. Every membership test and lookup goes
        /// through this dictionary.
        /// </summary>
        protected Dictionary<ObjectId, CRevDetailedElement> m_revElemDict;

        /// <summary>
        /// Holds the MEP systems collected from the non-piping connectors of added elements, keyed
        /// by global ObjectId. Removing or replacing an element does not prune it.
        /// </summary>
        protected Dictionary<ObjectId, MEPSystem> m_systems;

        /// <summary>
        /// Holds the documents that own the added elements. It is exposed directly through
        /// documentRange.
        /// </summary>
        protected DocumentSet m_documentRange;
    }
}
