using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of values (ids, ints or names); the typed rule bases
    /// below build on it.
    /// </summary>
    public abstract class CRevConditionListFilterRuleBase<T> : CRevElementFilterRuleBase
    {
        protected List<T> m_ruleConditions;

        protected CRevConditionListFilterRuleBase(List<T> conditions)
        {
            if (conditions == null)
                throw new ArgumentNullException("conditions");
            m_ruleConditions = new List<T>(conditions);
        }

        protected CRevConditionListFilterRuleBase(T condition)
        {
            m_ruleConditions = new List<T>();
            m_ruleConditions.Add(condition);
        }

        protected CRevConditionListFilterRuleBase()
        {
            m_ruleConditions = new List<T>();
        }

        public bool hasCondition(T condition)
        {
            return m_ruleConditions.Contains(condition);
        }

        /// <summary>
        /// False when the condition is there already.
        /// </summary>
        public bool addCondition(T condition)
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
