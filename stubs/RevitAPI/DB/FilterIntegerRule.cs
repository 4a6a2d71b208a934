// Stand-in for Autodesk.Revit.DB.FilterIntegerRule of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>Passes elements whose integer parameter compares to a value as the evaluator says.</summary>
public partial class FilterIntegerRule : FilterRule
{
	private readonly ParameterValueProvider provider;

	private readonly FilterNumericRuleEvaluator evaluator;

	public FilterIntegerRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, int ruleValue)
	{
		provider = valueProvider;
		this.evaluator = evaluator;
		RuleValue = ruleValue;
	}

	public int RuleValue { get; set; }

	internal override bool Matches(Element element) => provider.Find(element) is Parameter p && p.StorageType == StorageType.Integer && evaluator.Evaluate(p.AsInteger(), RuleValue, 0);
}
