using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of int values (types, classifications, counts).
    /// </summary>
    public abstract partial class CRevElementFilterRuleBaseInts : CRevConditionListFilterRuleBase<int>
    {
        protected CRevElementFilterRuleBaseInts(List<int> conditions)
            : base(conditions)
        {
        }

        protected CRevElementFilterRuleBaseInts(int condition)
            : base(condition)
        {
        }

        protected CRevElementFilterRuleBaseInts()
        {
        }
    }
}
