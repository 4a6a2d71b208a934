using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of int values (types, classifications, counts).
    /// </summary>
    public abstract partial class CRevElementFilterRuleBaseInts : CRevElementFilterRuleBase
    {
        protected List<int> m_ruleConditions;

        protected CRevElementFilterRuleBaseInts(List<int> conditions)
        {
            if (conditions == null)
                throw new ArgumentNullException("conditions");
            m_ruleConditions = new List<int>(conditions);
        }

        protected CRevElementFilterRuleBaseInts(int condition)
        {
            m_ruleConditions = new List<int>();
            m_ruleConditions.Add(condition);
        }

        protected CRevElementFilterRuleBaseInts()
        {
            m_ruleConditions = new List<int>();
        }

        public bool hasCondition(int condition)
        {
            return m_ruleConditions.Contains(condition);
        }

        /// <summary>
        /// False when the condition is there already.
        /// </summary>
        public bool addCondition(int condition)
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
