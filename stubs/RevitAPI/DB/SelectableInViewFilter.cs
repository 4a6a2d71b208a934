// Stand-in for Autodesk.Revit.DB.SelectableInViewFilter of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>Passes elements a user could select in the view: not types, not hidden there, owned by no other view.</summary>
public partial class SelectableInViewFilter : ElementSlowFilter
{
	private readonly Document document;

	private readonly ElementId viewId;

	public SelectableInViewFilter(Document document, ElementId viewId)
	{
		this.document = document;
		this.viewId = viewId;
	}

	internal override bool Passes(Element element)
	{
		View view = document.GetElement(viewId) as View;
		return !(element is ElementType) && !(element is View)
			&& (element.OwnerViewId == ElementId.InvalidElementId || element.OwnerViewId == viewId)
			&& (view == null || ((element.Category == null || !view.hiddenCategories.Contains(element.Category.Id))
				&& (view.temporaryHidden == null || !view.temporaryHidden.Contains(element.Id))
				&& (view.temporaryIsolated == null || view.temporaryIsolated.Contains(element.Id))));
	}
}
