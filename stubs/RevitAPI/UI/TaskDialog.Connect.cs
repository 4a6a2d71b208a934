// Stand-in for Autodesk.Revit.UI.TaskDialog of the Autodesk Revit API (the host program, which is not rebuilt): the Connect app's calls.
using System;

namespace Autodesk.Revit.UI;

/// <summary>The host has no screen: a dialog is written to the console and answered with its default button.</summary>
public partial class TaskDialog
{
	public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons, TaskDialogResult defaultButton)
	{
		Console.WriteLine($"[TaskDialog] {title}: {mainInstruction} ({buttons}) -> {defaultButton}");
		return defaultButton;
	}
}
