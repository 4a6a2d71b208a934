// Stand-in for Autodesk.Revit.DB.Categories of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Categories : IEnumerable<Category>
{
	private readonly Document document;

	internal Categories(Document document)
	{
		this.document = document;
	}

	public int Size => document.categories.Count;

	public Category get_Item(BuiltInCategory category) => document.GetCategory(category);

	public Category get_Item(string name) => document.categories.Values.FirstOrDefault(c => c.Name == name);

	public IEnumerator<Category> GetEnumerator() => document.categories.Values.ToList().GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
