using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevElementFilterRuleBaseInts
    {
        /// <summary>
        /// The read-only list of filter rule conditions.
        /// </summary>
        public IList<int> conditions
        {
            get { return m_ruleConditions; }
        }
    }
}
