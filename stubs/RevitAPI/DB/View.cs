// Stand-in for Autodesk.Revit.DB.View of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>A view: its kind, direction, level and the elements hidden or isolated in it (nothing is drawn).</summary>
public partial class View : Element
{
	internal readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();

	internal readonly Dictionary<ElementId, OverrideGraphicSettings> overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

	internal HashSet<ElementId> temporaryHidden;

	internal HashSet<ElementId> temporaryIsolated;

	public ViewType ViewType { get; internal set; } = ViewType.FloorPlan;

	public ViewDiscipline Discipline { get; set; } = ViewDiscipline.Coordination;

	public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;

	public int Scale { get; set; } = 100;

	public bool IsTemplate { get; internal set; }

	public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;

	public Level GenLevel => Document?.GetElement(LevelId) as Level;

	public SketchPlane SketchPlane { get; set; }

	public XYZ Origin { get; internal set; } = XYZ.Zero;

	public XYZ RightDirection { get; internal set; } = XYZ.BasisX;

	public XYZ UpDirection { get; internal set; } = XYZ.BasisY;

	public XYZ ViewDirection { get; internal set; } = XYZ.BasisZ;

	public bool IsTemporaryHideIsolateActive() => temporaryHidden != null || temporaryIsolated != null;

	public bool HasDetailLevel() => ViewType != ViewType.Schedule && ViewType != ViewType.DrawingSheet;

	public bool IsRevitInternalView() => ViewType == ViewType.Internal || ViewType == ViewType.SystemBrowser || ViewType == ViewType.ProjectBrowser;

	/// <summary>
	/// This is always InvalidElementId, even for duplicates made as dependent; in Revit a dependent
	/// view gives its primary view's id.
	/// </summary>
	public ElementId GetPrimaryViewId() => ElementId.InvalidElementId;

	public void HideElementsTemporary(ICollection<ElementId> elementIds) => (temporaryHidden ??= new HashSet<ElementId>()).UnionWith(elementIds);

	public void IsolateElementsTemporary(ICollection<ElementId> elementIds) => temporaryIsolated = new HashSet<ElementId>(elementIds);

	public void DisableTemporaryViewMode(TemporaryViewMode mode)
	{
		// The mode is ignored and every call clears both hide and isolate, while Revit ends only
		// the mode named.
		temporaryHidden = null;
		temporaryIsolated = null;
	}

	public void SetCategoryHidden(ElementId categoryId, bool hide)
	{
		if (hide)
		{
			hiddenCategories.Add(categoryId);
		}
		else
		{
			hiddenCategories.Remove(categoryId);
		}
	}

	public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);

	public OverrideGraphicSettings GetElementOverrides(ElementId elementId) => overrides.TryGetValue(elementId, out OverrideGraphicSettings settings) ? settings : new OverrideGraphicSettings();

	internal readonly List<ElementId> filters = new List<ElementId>();

	internal readonly Dictionary<ElementId, OverrideGraphicSettings> filterOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();

	internal readonly HashSet<ElementId> hiddenFilters = new HashSet<ElementId>();

	internal readonly HashSet<ElementId> disabledFilters = new HashSet<ElementId>();

	public ICollection<ElementId> GetFilters() => filters.ToList();

	public void AddFilter(ElementId filterElementId)
	{
		if (!filters.Contains(filterElementId))
		{
			filters.Add(filterElementId);
		}
	}

	public void RemoveFilter(ElementId filterElementId)
	{
		filters.Remove(filterElementId);
		filterOverrides.Remove(filterElementId);
	}

	/// <summary>
	/// Revit throws for a filter not applied to the view, but these filter getters and setters take
	/// any id: getters give defaults, and the visibility and enable setters record it without
	/// adding it to filters.
	/// </summary>
	public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId) => filterOverrides.TryGetValue(filterElementId, out OverrideGraphicSettings settings) ? settings : new OverrideGraphicSettings();

	public void SetFilterOverrides(ElementId filterElementId, OverrideGraphicSettings settings)
	{
		AddFilter(filterElementId);
		filterOverrides[filterElementId] = settings;
	}

	public bool GetFilterVisibility(ElementId filterElementId) => !hiddenFilters.Contains(filterElementId);

	public void SetFilterVisibility(ElementId filterElementId, bool visibility)
	{
		if (visibility)
		{
			hiddenFilters.Remove(filterElementId);
		}
		else
		{
			hiddenFilters.Add(filterElementId);
		}
	}

	public bool GetIsFilterEnabled(ElementId filterElementId) => !disabledFilters.Contains(filterElementId);

	public void SetIsFilterEnabled(ElementId filterElementId, bool enable)
	{
		if (enable)
		{
			disabledFilters.Remove(filterElementId);
		}
		else
		{
			disabledFilters.Add(filterElementId);
		}
	}

	public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings) => overrides[elementId] = overrideGraphicSettings;
}
