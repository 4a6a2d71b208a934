// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): worksharing facts of a document.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;

public static partial class DocumentExtension
{
	/// <summary>True for a workshared document (the stand-in keeps no local copies, so each one is its own central model).</summary>
	public static bool IsCentral(this Document doc) => doc.IsWorkshared;

	/// <summary>The worksets of the kind (only open ones when asked) and the active workset; none for a document that isn't workshared.</summary>
	public static List<Workset> GetWorksets(this Document doc, WorksetKind kind, bool openOnly, out WorksetId activeWorksetId)
	{
		WorksetTable table = doc.GetWorksetTable();
		activeWorksetId = table.GetActiveWorksetId();
		List<Workset> worksets = new List<Workset>();
		if (!doc.IsWorkshared)
			return worksets;
		Workset active = table.GetWorkset(activeWorksetId);
		if (active.Kind == kind && (!openOnly || active.IsOpen))
			worksets.Add(active);
		return worksets;
	}
}
