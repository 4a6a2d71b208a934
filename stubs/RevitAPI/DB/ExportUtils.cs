// Stand-in for Autodesk.Revit.DB.ExportUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public static partial class ExportUtils
{
	/// <summary>A stable id for export: the element's unique id as a GUID (or derived from it).</summary>
	public static Guid GetExportId(Document document, ElementId elementId)
	{
		string uniqueId = document.GetElement(elementId)?.UniqueId ?? elementId.ToString();
		if (Guid.TryParse(uniqueId, out Guid guid))
		{
			return guid;
		}
		using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
		{
			return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(uniqueId)));
		}
	}

	public static Guid GetGBXMLDocumentId(Document document) => GetExportId(document, document.ProjectInformation.Id);
}
