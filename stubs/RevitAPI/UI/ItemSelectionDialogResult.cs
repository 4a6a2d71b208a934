// Stand-in for Autodesk.Revit.UI.ItemSelectionDialogResult of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum ItemSelectionDialogResult
{
	Canceled = 0,
	Confirmed = 1
}
