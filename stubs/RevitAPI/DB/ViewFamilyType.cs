// Stand-in for Autodesk.Revit.DB.ViewFamilyType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ViewFamilyType : ElementType
{
	public ViewFamily ViewFamily { get; internal set; }
}
