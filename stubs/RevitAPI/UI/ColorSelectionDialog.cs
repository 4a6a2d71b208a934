// Stand-in for Autodesk.Revit.UI.ColorSelectionDialog of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

/// <summary>Revit's colour picker. The host has no screen and no user to pick a colour: the dialog is cancelled, as on Esc.</summary>
public partial class ColorSelectionDialog
{
	public Color OriginalColor { get; set; }

	public Color SelectedColor { get; private set; }

	public ItemSelectionDialogResult Show()
	{
		SelectedColor = OriginalColor;
		return ItemSelectionDialogResult.Canceled;
	}
}
