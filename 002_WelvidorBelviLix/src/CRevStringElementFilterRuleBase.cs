using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of names.
    /// </summary>
    public abstract class CRevStringElementFilterRuleBase : CRevElementFilterRuleBase
    {
        protected List<string> m_ruleConditions;

        protected CRevStringElementFilterRuleBase(List<string> conditions)
        {
            if (conditions == null)
                throw new ArgumentNullException("conditions");
            m_ruleConditions = new List<string>(conditions);
        }

        protected CRevStringElementFilterRuleBase(string condition)
        {
            m_ruleConditions = new List<string>();
            m_ruleConditions.Add(condition);
        }

        protected CRevStringElementFilterRuleBase()
        {
            m_ruleConditions = new List<string>();
        }

        public bool hasCondition(string condition)
        {
            return m_ruleConditions.Contains(condition);
        }

        /// <summary>
        /// False when the condition is there already.
        /// </summary>
        public bool addCondition(string condition)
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
