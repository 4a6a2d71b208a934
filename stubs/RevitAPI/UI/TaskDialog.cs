// Stand-in for Autodesk.Revit.UI.TaskDialog of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.UI;

/// <summary>A message to the user: written to the host's output; the user closes it.</summary>
public partial class TaskDialog
{
	public static TaskDialogResult Show(string title, string mainInstruction)
	{
		Console.Out.WriteLine("TaskDialog " + title + ": " + mainInstruction);
		return TaskDialogResult.Close;
	}

	public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
	{
		Console.Out.WriteLine("TaskDialog " + title + ": " + mainInstruction);
		return (buttons & TaskDialogCommonButtons.Ok) != 0 ? TaskDialogResult.Ok : TaskDialogResult.Close;
	}

	/// <summary>The host has no screen: the dialog is answered with its default button.</summary>
	public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons, TaskDialogResult defaultButton)
	{
		Console.WriteLine($"[TaskDialog] {title}: {mainInstruction} ({buttons}) -> {defaultButton}");
		return defaultButton;
	}
}
