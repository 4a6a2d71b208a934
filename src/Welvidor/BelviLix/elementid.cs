/*
 * Filters elements and connectors by a list of Revit element ids. ElementIdCondition holds the
 * list and a deduplicating add, and CRevElementIdFilterRule matches an element by its own id and a
 * connector by its owner's id, letting everything pass while the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public abstract class ElementIdCondition : CRevElementFilterRuleBase
    {
        protected List<ElementId> m_ruleConditions;

        /// <summary>
        /// Returns the internal list itself, so changes made through it change what the rule
        /// matches.
        /// </summary>
        public IList<ElementId> conditions
        {
            get
            {
                return m_ruleConditions;
            }
        }

        /// <summary>
        /// Copies the given ids, so later changes to the caller's list do not reach the rule.
        /// </summary>
        protected ElementIdCondition(List<ElementId> conditions)
        {
            if (conditions == null)
            {
                throw new ArgumentNullException("conditions");
            }
            m_ruleConditions = new List<ElementId>();
            m_ruleConditions.AddRange(conditions);
        }

        /// <summary>
        /// Adds the id as given, without the duplicate check that addCondition applies.
        /// </summary>
        protected ElementIdCondition(ElementId condition)
        {
            m_ruleConditions = new List<ElementId>();
            m_ruleConditions.Add(condition);
        }

        protected ElementIdCondition()
        {
            m_ruleConditions = new List<ElementId>();
        }

        /// <summary>
        /// Returns false and adds nothing when an equal id is already present, so repeated calls
        /// with the same id add it once.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool addCondition(ElementId condition)
        {
            if (m_ruleConditions.Contains(condition))
            {
                return false;
            }
            m_ruleConditions.Add(condition);
            return true;
        }
    }

    public class CRevElementIdFilterRule : ElementIdCondition
    {
        public CRevElementIdFilterRule(List<ElementId> ids)
            : base(ids)
        {
        }

        public CRevElementIdFilterRule(ElementId id)
            : base(id)
        {
        }

        public CRevElementIdFilterRule()
        {
        }

        /// <summary>
        /// A connector matches when any listed id equals the id of the element that owns it;
        /// Revit's ElementId == compares id values, not references.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkConnectorMatch(CRevConnector con)
        {
            bool result;
            ElementId elementId = null;
            if (m_ruleConditions.Count == 0)
            {
                result = true;
            }
            else
            {
                result = false;
                List<ElementId>.Enumerator enumerator = m_ruleConditions.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    elementId = enumerator.Current;
                    if (elementId == con.owner.Id)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan as for connectors, but against the element's own ElemID; an empty list matches
        /// any element.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkElementMatch(CRevElement revElem)
        {
            bool result;
            ElementId elementId = null;
            if (m_ruleConditions.Count == 0)
            {
                result = true;
            }
            else
            {
                result = false;
                List<ElementId>.Enumerator enumerator = m_ruleConditions.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    elementId = enumerator.Current;
                    if (elementId == revElem.ElemID)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
    }
}
