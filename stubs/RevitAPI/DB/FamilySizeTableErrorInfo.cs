// Stand-in for Autodesk.Revit.DB.FamilySizeTableErrorInfo of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FamilySizeTableErrorInfo
{
	public string FilePath { get; internal set; } = string.Empty;
}
