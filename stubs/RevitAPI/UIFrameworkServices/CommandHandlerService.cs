// Stand-in for UIFrameworkServices.CommandHandlerService of the Autodesk Revit host's UI framework (UIFrameworkServices; the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace UIFrameworkServices;

/// <summary>Runs one of the host's own commands by id; the stand-in has none.</summary>
public static partial class CommandHandlerService
{
	public static bool canExecute(string commandId) => false;

	public static void invokeCommandHandler(string commandId)
	{
	}
}
