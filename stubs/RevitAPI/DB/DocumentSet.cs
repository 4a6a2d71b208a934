// Stand-in for Autodesk.Revit.DB.DocumentSet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class DocumentSet : IEnumerable
{
	private readonly List<Document> documents = new List<Document>();

	public int Size => documents.Count;

	public bool IsEmpty => documents.Count == 0;

	public bool Insert(Document document)
	{
		if (documents.Contains(document))
		{
			return false;
		}
		documents.Add(document);
		return true;
	}

	public bool Contains(Document document) => documents.Contains(document);

	public void Clear() => documents.Clear();

	public IEnumerator GetEnumerator() => documents.GetEnumerator();
}
