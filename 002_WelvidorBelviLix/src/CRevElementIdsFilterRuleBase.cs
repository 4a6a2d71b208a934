using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of element ids.
    /// </summary>
    public abstract class CRevElementIdsFilterRuleBase : CRevElementFilterRuleBase
    {
        protected List<ElementId> m_ruleConditions;

        protected CRevElementIdsFilterRuleBase(List<ElementId> conditions)
        {
            if (conditions == null)
                throw new ArgumentNullException("conditions");
            m_ruleConditions = new List<ElementId>(conditions);
        }

        protected CRevElementIdsFilterRuleBase(ElementId condition)
        {
            m_ruleConditions = new List<ElementId>();
            m_ruleConditions.Add(condition);
        }

        protected CRevElementIdsFilterRuleBase()
        {
            m_ruleConditions = new List<ElementId>();
        }

        public bool hasCondition(ElementId condition)
        {
            return m_ruleConditions.Contains(condition);
        }

        /// <summary>
        /// False when the condition is there already.
        /// </summary>
        public bool addCondition(ElementId condition)
        {
            if (m_ruleConditions.Contains(condition))
                return false;
            m_ruleConditions.Add(condition);
            return true;
        }

        public void clearConditions()
        {
            m_ruleConditions.Clear();
        }
    }
}
