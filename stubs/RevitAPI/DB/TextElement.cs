// Stand-in for Autodesk.Revit.DB.TextElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class TextElement : Element
{
	public string Text { get; set; } = string.Empty;

	public XYZ Coord { get; set; } = XYZ.Zero;

	/// <summary>Width on paper (feet).</summary>
	public double Width { get; set; }

	/// <summary>About one character a 1/8 inch, on paper.</summary>
	public double GetMinimumAllowedWidth() => 1.0 / 96;
}
