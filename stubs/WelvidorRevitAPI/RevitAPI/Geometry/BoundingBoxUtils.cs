// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): boxes around elements.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry;
using View = Autodesk.Revit.DB.View;
using Element = Autodesk.Revit.DB.Element;

public static partial class BoundingBoxUtils
{
	/// <summary>The box holding the elements' boxes in the view; null when none has one.</summary>
	public static BoundingBox BoundingBoxOfElements(View view, List<Element> elements)
	{
		BoundingBox result = null;
		foreach (Element e in elements)
		{
			BoundingBoxXYZ b = e?.get_BoundingBox(view);
			if (b == null)
				continue;
			if (result == null)
				result = new BoundingBox(b);
			else
			{
				result.Add(b.Min);
				result.Add(b.Max);
			}
		}
		return result;
	}
}
