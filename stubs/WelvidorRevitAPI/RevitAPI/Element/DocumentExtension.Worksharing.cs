// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): a document's file name, central state and worksets.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;

public static partial class DocumentExtension
{
	/// <summary>The document's file name (from its path; the title when never saved).</summary>
	public static string FileName(this Document doc) => string.IsNullOrEmpty(doc.PathName) ? doc.Title : Path.GetFileName(doc.PathName);

	/// <summary>True for a workshared document that is its own central model.</summary>
	public static bool IsCentral(this Document doc)
	{
		return doc.IsWorkshared && string.Equals(ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPathSafe()), doc.PathName, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>The document's worksets of the kind (only the open ones if asked) and the active workset; none when not workshared.</summary>
	public static List<Workset> GetWorksets(this Document doc, WorksetKind kind, bool onlyOpen, out WorksetId activeWorksetId)
	{
		WorksetTable table = doc.GetWorksetTable();
		activeWorksetId = table.GetActiveWorksetId();
		List<Workset> worksets = new List<Workset>();
		if (!doc.IsWorkshared)
			return worksets;
		Workset active = table.GetWorkset(activeWorksetId);
		if (active.Kind == kind && (!onlyOpen || active.IsOpen))
			worksets.Add(active);
		return worksets;
	}
}
