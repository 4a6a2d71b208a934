// Stand-in for Autodesk.Revit.DB.RoutingPreferenceRuleGroupType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum RoutingPreferenceRuleGroupType
{
	Undefined = -1,
	Segments = 0,
	Elbows = 0,
	Junctions = 1,
	Crosses = 2,
	Transitions = 3,
	Unions = 4,
	MechanicalJoints = 5,
	TransitionsRectangularToRound = 6,
	TransitionsRectangularToOval = 7,
	TransitionsOvalToRound = 8,
	Caps = 9
}
