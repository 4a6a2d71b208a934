using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Filter rule whose conditions are a list of element ids.
    /// </summary>
    public abstract class CRevElementIdsFilterRuleBase : CRevConditionListFilterRuleBase<ElementId>
    {
        protected CRevElementIdsFilterRuleBase(List<ElementId> conditions)
            : base(conditions)
        {
        }

        protected CRevElementIdsFilterRuleBase(ElementId condition)
            : base(condition)
        {
        }

        protected CRevElementIdsFilterRuleBase()
        {
        }
    }
}
