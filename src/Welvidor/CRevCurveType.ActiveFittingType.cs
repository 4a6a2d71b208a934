using Autodesk.Revit.DB;

namespace Welvidor
{
namespace BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// Active fitting type of a rule group, whatever the size: the first rule of the group
        /// for types with routing preferences (setActiveFittingType puts the chosen one first),
        /// else the type's own fitting of that kind.
        /// </summary>
        public Element activeFittingType(RoutingPreferenceRuleGroupType groupType)
        {
            if (isRoutingPreferenceManager())
            {
                RoutingPreferenceRule rule = routingPreferenceRule(groupType, 0);
                return rule != null ? m_curveType.Document.GetElement(rule.MEPPartId) : null;
            }
            switch (groupType)
            {
                case RoutingPreferenceRuleGroupType.Elbows:
                    return m_curveType.Elbow;
                case RoutingPreferenceRuleGroupType.Junctions:
                    return junctionType == PreferredJunctionType.Tap ? m_curveType.Tap : m_curveType.Tee;
                case RoutingPreferenceRuleGroupType.Crosses:
                    return m_curveType.Cross;
                case RoutingPreferenceRuleGroupType.Transitions:
                    return m_curveType.Transition;
                case RoutingPreferenceRuleGroupType.TransitionsRectangularToRound:
                    return m_curveType.MultiShapeTransition;
                case RoutingPreferenceRuleGroupType.Unions:
                    return m_curveType.Union;
                default:
                    return null;
            }
        }
    }
}
}
