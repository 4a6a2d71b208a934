// Stand-in for Autodesk.Revit.DB.TextElement of the Autodesk Revit API (the host program, which is not rebuilt): the text's reading direction.
namespace Autodesk.Revit.DB;

public partial class TextElement
{
	/// <summary>The direction the text reads in; along X unless the text was turned.</summary>
	public XYZ BaseDirection { get; set; } = XYZ.BasisX;
}
