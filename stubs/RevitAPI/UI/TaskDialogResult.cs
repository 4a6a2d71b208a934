// Stand-in for Autodesk.Revit.UI.TaskDialogResult of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum TaskDialogResult
{
	None = 0,
	Ok = 1,
	Cancel = 2,
	Retry = 4,
	Yes = 6,
	No = 7,
	Close = 8,
	CommandLink1 = 1001,
	CommandLink2 = 1002,
	CommandLink3 = 1003,
	CommandLink4 = 1004
}
