// Stand-in for Autodesk.Revit.DB.CategorySet of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class CategorySet : IEnumerable
{
	private readonly List<Category> categories = new List<Category>();

	public int Size => categories.Count;

	public bool IsEmpty => categories.Count == 0;

	public bool Insert(Category category)
	{
		if (categories.Contains(category))
		{
			return false;
		}
		categories.Add(category);
		return true;
	}

	public bool Contains(Category category) => categories.Contains(category);

	public bool Erase(Category category) => categories.Remove(category);

	public IEnumerator GetEnumerator() => categories.GetEnumerator();
}
