// Stand-in for Autodesk.Revit.UI.TaskDialog of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class TaskDialog
{
}
