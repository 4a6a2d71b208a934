// Stand-in for Autodesk.Revit.UI.TaskDialogCommonButtons of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

[System.Flags]
public enum TaskDialogCommonButtons
{
	None = 0,
	Ok = 1,
	Yes = 2,
	No = 4,
	Cancel = 8,
	Retry = 16,
	Close = 32
}
