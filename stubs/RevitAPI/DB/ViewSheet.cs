// Stand-in for Autodesk.Revit.DB.ViewSheet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class ViewSheet : View
{
	internal readonly HashSet<ElementId> placedViews = new HashSet<ElementId>();

	public string SheetNumber { get; set; } = string.Empty;

	public string Title => SheetNumber + " - " + Name;

	public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(placedViews);
}
