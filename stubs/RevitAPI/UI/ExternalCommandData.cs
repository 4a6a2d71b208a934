// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class ExternalCommandData
{
	public UIApplication Application { get; set; }
}
