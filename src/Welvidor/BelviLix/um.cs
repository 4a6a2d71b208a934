/*
 * Combines selection filters with logical OR: an element passes when any held ISelectionFilter
 * condition allows its Revit element. Conditions are tried in order, stopping at the first that
 * allows. Null entries are skipped, so an empty or all-null list rejects every element. Connectors
 * always pass, because the conditions are only asked about elements.
 */
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public abstract class CRevORFilterRuleBase : CRevElementFilterRuleBase
    {
        /// <summary>
        /// The rule's own list of conditions. Any ISelectionFilter fits, including
        /// CRevElementFilter.
        /// </summary>
        protected List<ISelectionFilter> m_ruleConditions;

        /// <summary>
        /// Returns the live list, so edits made through it change what the rule checks.
        /// </summary>
        public IList<ISelectionFilter> conditions
        {
            get
            {
                return m_ruleConditions;
            }
        }

        protected CRevORFilterRuleBase(List<ISelectionFilter> conditions)
        {
            if (conditions == null)
            {
                throw new ArgumentNullException("conditions");
            }

            m_ruleConditions = new List<ISelectionFilter>();
            m_ruleConditions.AddRange(conditions);
            GC.KeepAlive(this);
        }

        protected CRevORFilterRuleBase(ISelectionFilter condition)
        {
            m_ruleConditions = new List<ISelectionFilter>();
            m_ruleConditions.Add(condition);
            GC.KeepAlive(this);
        }

        protected CRevORFilterRuleBase()
        {
            m_ruleConditions = new List<ISelectionFilter>();
        }
    }

    public class CRevORFilterRule : CRevORFilterRuleBase
    {
        public CRevORFilterRule(List<ISelectionFilter> cond)
            : base(cond)
        {
        }

        public CRevORFilterRule(ISelectionFilter cond)
            : base(cond)
        {
        }

        public CRevORFilterRule()
            : base()
        {
        }

        protected override bool checkConnectorMatch(CRevConnector con)
        {
            // Slightly ifferent approach here, if we want to use filters that cannot be applied to connectors
            bool result = true;
            return result;
        }

        protected override bool checkElementMatch(CRevElement revElem)
        {
            ISelectionFilter condition = null;

            foreach (ISelectionFilter item in m_ruleConditions)
            {
                condition = item;
                if (null == condition)
                {
                    continue;
                }

                // Example: with [null, F1, F2], where F1 rejects and F2 accepts, the null is
                // skipped and the element passes at F2.
                if (condition.AllowElement(revElem.element) == true)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }
    }
}
