// Stand-in for Autodesk.Revit.DB.ExportIdUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public static partial class ExportIdUtils
{
	/// <summary>The export id of the document's built-in project information element (the same for every id type).</summary>
	public static Guid GetBuiltInExportId(Document document, ExportIdType exportIdType) => ExportUtils.GetExportId(document, document.ProjectInformation.Id);
}
