// Stand-in for Autodesk.Revit.DB.GraphicsStyle of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class GraphicsStyle : Element
{
	public Category GraphicsStyleCategory => Category;

	public GraphicsStyleType GraphicsStyleType { get; internal set; }
}
