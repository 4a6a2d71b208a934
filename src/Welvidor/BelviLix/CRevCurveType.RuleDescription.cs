using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// Description of a routing preference rule the program adds: the program's name and the
        /// rule group, for example "BelviLix Elbows".
        /// </summary>
        public static string routingPreferenceRuleDescription(RoutingPreferenceRuleGroupType groupType)
        {
            return "BelviLix " + groupType;
        }
    }
}
