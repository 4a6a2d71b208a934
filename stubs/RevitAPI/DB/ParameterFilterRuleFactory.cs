// Stand-in for Autodesk.Revit.DB.ParameterFilterRuleFactory of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public static partial class ParameterFilterRuleFactory
{
	public static FilterRule CreateEqualsRule(ElementId parameter, int value) => new FilterIntegerRule(new ParameterValueProvider(parameter), new FilterNumericEquals(), value);
}
