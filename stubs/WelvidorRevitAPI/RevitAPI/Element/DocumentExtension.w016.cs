// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the document's file name.
using System.IO;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;

public static partial class DocumentExtension
{
	/// <summary>The file name of the document's path (empty for a document not saved yet).</summary>
	public static string FileName(this Document doc) => Path.GetFileName(doc.PathName);
}
