// Stand-in for Autodesk.Revit.DB.FilterNumericEquals of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public partial class FilterNumericEquals : FilterNumericRuleEvaluator
{
	internal override bool Evaluate(double value, double ruleValue, double epsilon) => Math.Abs(value - ruleValue) <= epsilon;
}
