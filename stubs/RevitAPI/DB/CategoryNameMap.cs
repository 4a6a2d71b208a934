// Stand-in for Autodesk.Revit.DB.CategoryNameMap of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class CategoryNameMap : IEnumerable
{
	private readonly List<Category> categories;

	internal CategoryNameMap(IEnumerable<Category> categories)
	{
		this.categories = categories.ToList();
	}

	public int Size => categories.Count;

	public bool IsEmpty => categories.Count == 0;

	public Category get_Item(string key) => categories.FirstOrDefault(c => c.Name == key);

	public bool Contains(string key) => categories.Any(c => c.Name == key);

	public IEnumerator GetEnumerator() => categories.GetEnumerator();
}
