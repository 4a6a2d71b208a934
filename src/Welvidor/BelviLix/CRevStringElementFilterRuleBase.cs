using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of names.
    /// </summary>
    public abstract class CRevStringElementFilterRuleBase : CRevConditionListFilterRuleBase<string>
    {
        protected CRevStringElementFilterRuleBase(List<string> conditions)
            : base(conditions)
        {
        }

        protected CRevStringElementFilterRuleBase(string condition)
            : base(condition)
        {
        }

        protected CRevStringElementFilterRuleBase()
        {
        }
    }
}
