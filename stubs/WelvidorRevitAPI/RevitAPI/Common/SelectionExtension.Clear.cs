// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): clearing the user's selection.
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.RevitAPI.Common;

public static partial class SelectionExtension
{
	public static void ClearSelection(this Selection selection) => selection.SetElementIds(new List<ElementId>());
}
