// Stand-in for Autodesk.Revit.DB.RoutingPreferenceRuleGroupType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum RoutingPreferenceRuleGroupType
{
	Undefined = -1,
	Segments = 0,
	Elbows = 1,
	Junctions = 2,
	Crosses = 3,
	Transitions = 4,
	Unions = 5,
	MechanicalJoints = 6,
	TransitionsRectangularToRound = 7,
	TransitionsRectangularToOval = 8,
	TransitionsOvalToRound = 9,
	Caps = 10
}
