/*
 * Element filter that ANDs a list of rules and plugs into Revit's selection UI through
 * ISelectionFilter. Rules are added one at a time or merged in from another filter. allowElement
 * and allowConnector walk the rules in order and stop at the first rejection; an empty rule list
 * accepts everything. The Revit-facing AllowElement first applies the DirectShape and
 * linked-instance switches, then wraps the element and runs the rules. AllowReference needs the
 * document to resolve references. Each static preset property builds a new filter instance on
 * every call.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevElementFilter : ISelectionFilter, IElementFilter
    {
        private Document m_document;
        private bool m_allowDirectShapes;
        private bool m_allowLinkedElements;
        /// <summary>
        /// Rules in insertion order. The reference is readonly, but the list is cleared and
        /// extended in place by clearRules and combineFilter.
        /// </summary>
        private readonly List<CRevElementFilterRuleBase> m_filterRules = new List<CRevElementFilterRuleBase>();


        /// <summary>
        /// Each call builds a fresh filter with four rules, all of which must pass: a mechanical
        /// equipment category rule, a rule for two piping-domain connectors, and two
        /// system-classification rules, one with two conditions and one with one.
        /// </summary>
        public static CRevElementFilter radiatorFilter
        {
            get
            {
                CRevElementFilter filter = new CRevElementFilter();
                CRevCategoryFilterRule category;
                CRevConnectorCountFilterRule connectorCount;
                CRevSystemClassificationFilterRule piping = null;
                CRevSystemClassificationFilterRule heatPiping = null;

                category = new CRevCategoryFilterRule(BuiltInCategory.OST_MechanicalEquipment);
                connectorCount = new CRevConnectorCountFilterRule(2);
                connectorCount.connectorDomain = Domain.DomainPiping;
                piping = new CRevSystemClassificationFilterRule();
                piping.addCondition(7);
                piping.addCondition(19);
                heatPiping = new CRevSystemClassificationFilterRule();
                heatPiping.addCondition(8);
                filter.addRule(category);
                filter.addRule(connectorCount);
                filter.addRule(piping);
                filter.addRule(heatPiping);
                return filter;
            }
        }


        /// <summary>
        /// Each call builds a fresh filter holding a single part-class rule that has its inversed
        /// flag set.
        /// </summary>
        public static CRevElementFilter backBoxFilter
        {
            get
            {
                CRevPartClassFilterRule notApplicable = null;
                CRevElementFilter filter = new CRevElementFilter();
                notApplicable = new CRevPartClassFilterRule();
                notApplicable.addCondition(510);
                notApplicable.inversed = true;
                filter.addRule(notApplicable);
                return filter;
            }
        }


        /// <summary>
        /// Each call builds a fresh filter holding a single part-class rule with one condition
        /// value.
        /// </summary>
        public static CRevElementFilter impossibleFilter
        {
            get
            {
                CRevPartClassFilterRule impossible = null;
                CRevElementFilter filter = new CRevElementFilter();
                impossible = new CRevPartClassFilterRule();
                impossible.addCondition(2745281);
                filter.addRule(impossible);
                return filter;
            }
        }


        /// <summary>
        /// Direct shapes and linked instances both start out disallowed. With direct shapes
        /// disallowed, AllowReference requires this document.
        /// </summary>
        public CRevElementFilter(Document doc)
        {
            m_document = doc;
            m_allowDirectShapes = false;
            m_allowLinkedElements = false;
        }

        /// <summary>
        /// Without a document, AllowReference throws while allowDirectShapes stays false. Once
        /// direct shapes are allowed, it accepts every reference without consulting the rules.
        /// </summary>
        public CRevElementFilter()
        {
            m_document = null;
            m_allowDirectShapes = false;
            m_allowLinkedElements = false;
        }


        public int ruleCount
        {
            get { int rs = m_filterRules.Count; GC.KeepAlive(this); return rs; }
        }

        public void addRule(CRevElementFilterRuleBase rule)
        {
            m_filterRules.Add(rule);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns false at the first rule that rejects the connector; later rules are not
        /// consulted.
        /// </summary>
        public bool allowConnector(CRevConnector con)
        {
            if (m_filterRules.Count == 0)
            {
                GC.KeepAlive(this);
                return true;
            }

            CRevElementFilterRuleBase rule = null;

            foreach (CRevElementFilterRuleBase item in m_filterRules)
            {
                rule = item;
                if (rule.allowConnector(con) == false)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }

            return true;
        }
        public bool allowElement(CRevElement revElem)
        {
            if (m_filterRules.Count == 0)
            {
                GC.KeepAlive(this);
                return true;
            }

            CRevElementFilterRuleBase rule = null;

            foreach (CRevElementFilterRuleBase item in m_filterRules)
            {
                rule = item;
                if (rule.allowElement(revElem) == false)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }

            return true;
        }
        // ISelectionFilter
        public virtual bool AllowElement(Element element)
        {
            if ((m_allowDirectShapes == false) && (element is DirectShape))
            {
                return false;
            }

            if ((m_allowLinkedElements == true) && (element is RevitLinkInstance))
            {
                return true;
            }

            if (m_filterRules.Count == 0)
            {
                GC.KeepAlive(this);
                return true;
            }

            CRevElement revElem = new CRevElement(element);
            return allowElement(revElem);
        }
        /// <summary>
        /// IElementFilter entry point. It returns whatever AllowElement returns, including any
        /// override of that virtual method.
        /// </summary>
        public virtual bool AllowsElement(Element element)
        {
            bool allowed = AllowElement(element);
            return allowed;
        }
        // ISelectionFilter
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            Element elem = null;
            CRevElementFilterRuleBase rule = null;

            if (m_allowDirectShapes == false)
            {
                if (null == m_document)
                {
                    throw new InvalidOperationException("Document must be specified to use CRevElementFilter with references.");
                }
                if (CRevUtil.getReferenceElement(m_document, refer) is DirectShape)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            if (m_filterRules.Count == 0)
            {
                GC.KeepAlive(this);
                return true;
            }
            if (null != m_document)
            {
                elem = CRevUtil.getReferenceElement(m_document, refer);
                if (null != elem)
                {
                    foreach (CRevElementFilterRuleBase item in m_filterRules)
                    {
                        rule = item;
                        if (rule.AllowElement(elem) == false)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public void clearRules()
        {
            m_filterRules.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Appends the other filter's rule objects, so both filters then share the same rule
        /// instances. The other filter's document and switches are not copied.
        /// </summary>
        public void combineFilter(CRevElementFilter otherFilter)
        {
            m_filterRules.AddRange(otherFilter.m_filterRules);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds a new list, in input order, of the elements that AllowElement accepts; the input
        /// list is left unchanged.
        /// </summary>
        public List<Element> filterElements(List<Element> elements)
        {
            Element e = null;
            List<Element> result = null;

            result = new List<Element>();
            foreach (Element item in elements)
            {
                e = item;
                if (AllowElement(e) == true)
                {
                    result.Add(e);
                }
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// AllowReference reads this to resolve references to elements.
        /// </summary>
        public Document document
        {
            get { Document dm = m_document; return dm; }
            set { m_document = value; }
        }

        public bool allowDirectShapes
        {
            get { return m_allowDirectShapes; }
            set { m_allowDirectShapes = value; }
        }

        public bool allowLinkedElements
        {
            get { return m_allowLinkedElements; }
            set { m_allowLinkedElements = value; }
        }
    }
}
