// Stand-in for Autodesk.Revit.DB.PrimarySizeCriterion of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>A size range (feet) that a routing preference rule applies to.</summary>
public partial class PrimarySizeCriterion : RoutingCriterionBase
{
	public PrimarySizeCriterion(double minimumSize, double maximumSize)
	{
		MinimumSize = minimumSize;
		MaximumSize = maximumSize;
	}

	public double MinimumSize { get; set; }

	public double MaximumSize { get; set; }

	public static PrimarySizeCriterion All() => new PrimarySizeCriterion(0, double.MaxValue);

	public static PrimarySizeCriterion None() => new PrimarySizeCriterion(0, 0);
}
