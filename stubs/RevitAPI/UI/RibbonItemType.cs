// Stand-in for Autodesk.Revit.UI.RibbonItemType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum RibbonItemType
{
	PushButton = 0,
	PulldownButton = 1,
	SplitButton = 2,
	ToggleButton = 3,
	RadioButtonGroup = 4,
	ComboBoxMember = 5,
	ComboBox = 6,
	TextBox = 7,
	SplitButtonGroup = 8
}
