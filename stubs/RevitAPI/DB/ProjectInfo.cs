// Stand-in for Autodesk.Revit.DB.ProjectInfo of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ProjectInfo : Element
{
	public string Number { get; set; } = string.Empty;

	public string Address { get; set; } = string.Empty;

	public string ClientName { get; set; } = string.Empty;

	public string Status { get; set; } = string.Empty;
}
