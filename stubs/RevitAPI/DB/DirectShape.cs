// Stand-in for Autodesk.Revit.DB.DirectShape of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>An element whose shape is given directly (curves or solids).</summary>
public partial class DirectShape : Element
{
	internal readonly List<GeometryObject> shape = new List<GeometryObject>();

	public string ApplicationId { get; set; } = string.Empty;

	public string ApplicationDataId { get; set; } = string.Empty;

	public static DirectShape CreateElement(Document document, ElementId categoryId) => document.AddElement(new DirectShape { Category = document.GetCategory((BuiltInCategory)categoryId.IntegerValue) });

	public void SetShape(IList<GeometryObject> shapeGeometry)
	{
		shape.Clear();
		shape.AddRange(shapeGeometry);
	}

	public void SetShape(WireframeBuilder builder) => SetShape(builder.curves.Cast<GeometryObject>().ToList());
}
