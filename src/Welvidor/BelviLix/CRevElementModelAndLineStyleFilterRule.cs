using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of line style names.
    /// </summary>
    public abstract class CRevElementModelAndLineStyleFilterRule : CRevConditionListFilterRuleBase<string>
    {
        protected CRevElementModelAndLineStyleFilterRule(List<string> conditions)
            : base(conditions)
        {
        }

        protected CRevElementModelAndLineStyleFilterRule(string condition)
            : base(condition)
        {
        }

        protected CRevElementModelAndLineStyleFilterRule()
        {
        }
    }
}
