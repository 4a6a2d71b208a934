// Stand-in for Autodesk.Revit.DB.FilterNumericLessOrEqual of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FilterNumericLessOrEqual : FilterNumericRuleEvaluator
{
	internal override bool Evaluate(double value, double ruleValue, double epsilon) => value <= ruleValue + epsilon;
}
