// Replaces the maker's Revit helper library (Welvidor.RevitAPI): facts about the running add-in.
using System;
using System.Reflection;

namespace Welvidor.RevitAPI;

public static partial class CRevAddInApplication
{
	/// <summary>The version of the add-in assembly that asks.</summary>
	public static Version version() => Assembly.GetCallingAssembly().GetName().Version;
}
