// Stand-in for Autodesk.Revit.DB.RoutingPreferenceManager of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

/// <summary>The fittings and segments a curve type routes with: ordered rules per group.</summary>
public partial class RoutingPreferenceManager
{
	private readonly Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> groups = new Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>();

	public PreferredJunctionType PreferredJunctionType { get; set; }

	private List<RoutingPreferenceRule> Group(RoutingPreferenceRuleGroupType groupType)
	{
		if (!groups.TryGetValue(groupType, out List<RoutingPreferenceRule> rules))
		{
			groups[groupType] = rules = new List<RoutingPreferenceRule>();
		}
		return rules;
	}

	public int GetNumberOfRules(RoutingPreferenceRuleGroupType groupType) => Group(groupType).Count;

	public RoutingPreferenceRule GetRule(RoutingPreferenceRuleGroupType groupType, int index) => index >= 0 && index < Group(groupType).Count ? Group(groupType)[index] : null;

	public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule) => Group(groupType).Add(rule);

	public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule, int index) => Group(groupType).Insert(System.Math.Min(index, Group(groupType).Count), rule);

	public void RemoveRule(RoutingPreferenceRuleGroupType groupType, int index) => Group(groupType).RemoveAt(index);
}
