// Stand-in for Autodesk.Revit.DB.Category.LineColor / GetGraphicsStyle of the Autodesk Revit API (the host program, which is not rebuilt).
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class Category
{
	private readonly Dictionary<GraphicsStyleType, GraphicsStyle> graphicsStyles = new Dictionary<GraphicsStyleType, GraphicsStyle>();

	public Color LineColor { get; set; } = new Color(0, 0, 0);

	/// <summary>The category's graphics style of the given kind, made on first request.</summary>
	public GraphicsStyle GetGraphicsStyle(GraphicsStyleType graphicsStyleType)
	{
		if (!graphicsStyles.TryGetValue(graphicsStyleType, out GraphicsStyle style))
		{
			graphicsStyles[graphicsStyleType] = style = Document.AddElement(new GraphicsStyle { Category = this, Name = Name, GraphicsStyleType = graphicsStyleType }, false);
		}
		return style;
	}
}
