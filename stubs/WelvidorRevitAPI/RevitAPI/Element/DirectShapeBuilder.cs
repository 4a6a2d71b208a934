// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): a direct shape made of one solid.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;

public static partial class DirectShapeBuilder
{
	/// <summary>A new direct shape of the category holding the solid (needs an open transaction); null without a solid.</summary>
	public static DirectShape CreateSolidBased(Document document, Solid solid, BuiltInCategory category)
	{
		if (solid == null)
			return null;
		DirectShape shape = DirectShape.CreateElement(document, new ElementId(category));
		shape.SetShape(new List<GeometryObject> { solid });
		return shape;
	}
}
