// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Ifc): export ids of a document.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Ifc;

public static class ExportIdUtils
{
	/// <summary>The export id of the document's project information element (the same for every id type).</summary>
	public static Guid GetBuiltInExportId(Autodesk.Revit.DB.Document document, ExportIdType exportIdType) => ExportUtils.GetExportId(document, document.ProjectInformation.Id);
}
