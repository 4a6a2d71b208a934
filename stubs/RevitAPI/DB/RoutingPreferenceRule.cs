// Stand-in for Autodesk.Revit.DB.RoutingPreferenceRule of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class RoutingPreferenceRule
{
	private readonly List<RoutingCriterionBase> criteria = new List<RoutingCriterionBase>();

	public RoutingPreferenceRule(ElementId mepPartId, string description)
	{
		MEPPartId = mepPartId;
		Description = description;
	}

	public ElementId MEPPartId { get; set; }

	public string Description { get; set; }

	public int NumberOfCriteria => criteria.Count;

	public void AddCriterion(RoutingCriterionBase criterion) => criteria.Add(criterion);

	public RoutingCriterionBase GetCriterion(int index) => criteria[index];

	public void RemoveCriteron(int index) => criteria.RemoveAt(index);
}
