using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor
{
namespace BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// Active fitting type for a fitting of the given part type. A fitting whose ends differ in
        /// shape (isJunctionFitting false) is asked for as a transition.
        /// </summary>
        public Element activeFittingType(PartType partType, bool isJunctionFitting)
        {
            return activeFittingType(isJunctionFitting ? ruleGroupOf(partType) : RoutingPreferenceRuleGroupType.Transitions);
        }

        public Element activeFittingType(PartType partType, DimensionData size)
        {
            return activeFittingType(ruleGroupOf(partType), size);
        }

        /// <summary>
        /// The routing preference rule group that holds fittings of a part type.
        /// </summary>
        private static RoutingPreferenceRuleGroupType ruleGroupOf(PartType partType)
        {
            switch (partType)
            {
                case PartType.Elbow:
                    return RoutingPreferenceRuleGroupType.Elbows;
                case PartType.Tee:
                case PartType.TapPerpendicular:
                case PartType.TapAdjustable:
                case PartType.SpudPerpendicular:
                case PartType.SpudAdjustable:
                case PartType.Wye:
                case PartType.LateralTee:
                    return RoutingPreferenceRuleGroupType.Junctions;
                case PartType.Cross:
                case PartType.LateralCross:
                    return RoutingPreferenceRuleGroupType.Crosses;
                case PartType.Cap:
                    return RoutingPreferenceRuleGroupType.Caps;
                case PartType.Union:
                    return RoutingPreferenceRuleGroupType.Unions;
                default:
                    return RoutingPreferenceRuleGroupType.Transitions;
            }
        }
    }
}
}
