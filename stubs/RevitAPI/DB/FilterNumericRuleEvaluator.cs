// Stand-in for Autodesk.Revit.DB.FilterNumericRuleEvaluator of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class FilterNumericRuleEvaluator
{
	internal abstract bool Evaluate(double value, double ruleValue, double epsilon);
}
