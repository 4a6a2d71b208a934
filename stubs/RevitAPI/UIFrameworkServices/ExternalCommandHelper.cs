// Stand-in for UIFrameworkServices.ExternalCommandHelper of the Autodesk Revit host's UI framework (UIFrameworkServices; the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Windows;

namespace UIFrameworkServices;

/// <summary>Runs an add-in's ribbon command by its button id: here, records the request (the host runs it with "run").</summary>
public static partial class ExternalCommandHelper
{
	/// <summary>The command ids asked for, in order.</summary>
	public static List<string> Executed { get; } = new List<string>();

	public static bool CanExecute(string commandId) => ComponentManager.Ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Source.Items).Any(i => i.Id == commandId);

	public static void executeExternalCommand(string commandId) => Executed.Add(commandId);
}
