// Stand-in for Autodesk.Revit.DB.FilterDoubleRule of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>Passes elements whose double parameter compares to a value as the evaluator says.</summary>
public partial class FilterDoubleRule : FilterRule
{
	private readonly ParameterValueProvider provider;

	private readonly FilterNumericRuleEvaluator evaluator;

	public FilterDoubleRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, double ruleValue, double epsilon)
	{
		provider = valueProvider;
		this.evaluator = evaluator;
		RuleValue = ruleValue;
		Epsilon = epsilon;
	}

	public double RuleValue { get; set; }

	public double Epsilon { get; set; }

	internal override bool Matches(Element element) => provider.Find(element) is Parameter p && p.StorageType == StorageType.Double && evaluator.Evaluate(p.AsDouble(), RuleValue, Epsilon);
}
