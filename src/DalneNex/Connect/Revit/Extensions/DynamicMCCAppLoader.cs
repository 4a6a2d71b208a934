/*
 * Loads each .dll in the Extensions folder next to this assembly, records it in Assemblies and
 * returns one new instance of every concrete MCCAppBase type it defines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalneNex.Connect.Common;

namespace DalneNex.Connect.Revit.Extensions;

/// <summary>
/// Loads the extension modules: every MCCAppBase class in the assemblies of the add-in's
/// Extensions folder.
/// </summary>
public static class DynamicMCCAppLoader
{
	public static List<Assembly> Assemblies { get; } = new List<Assembly>();

	public static List<MCCAppBase> LoadDynamicModules()
	{
		string folder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(DynamicMCCAppLoader).Assembly.CodeBase).LocalPath), "Extensions");
		List<MCCAppBase> modules = new List<MCCAppBase>();
		// A missing folder gives an empty list.
		if (!Directory.Exists(folder))
		{
			return modules;
		}
		foreach (string file in Directory.GetFiles(folder, "*.dll"))
		{
			Assembly assembly = Assembly.LoadFrom(file);
			Assemblies.Add(assembly);
			// CreateInstance needs a parameterless constructor; an exception here or from GetTypes
			// leaves the method.
			modules.AddRange(assembly.GetTypes().Where(t => !t.IsAbstract && typeof(MCCAppBase).IsAssignableFrom(t)).Select(t => (MCCAppBase)Activator.CreateInstance(t)));
		}
		return modules;
	}
}
