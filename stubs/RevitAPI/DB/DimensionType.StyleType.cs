// Stand-in for Autodesk.Revit.DB.DimensionType of the Autodesk Revit API (the host program, which is not rebuilt): the style, for the maker's helper library.
namespace Autodesk.Revit.DB;

public partial class DimensionType
{
	public DimensionStyleType StyleType { get; internal set; }
}
