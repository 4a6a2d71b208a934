// Stand-in for Revit's own start (the host program, which is not rebuilt): it reads BelviLix.addin,
// loads the add-in assemblies, calls each Application's OnStartup and prints the ribbon they built;
// "run <FullClassName> <model file>" then runs one command on a document opened from a model file.
using System;
using System.IO;

namespace RevitHost;

public static class Program
{
	public static int Main(string[] args)
	{
		string baseDir = AppDomain.CurrentDomain.BaseDirectory;
		string manifest = Path.Combine(baseDir, "BelviLix.addin");
		if (args.Length == 0 || args[0] == "start")
		{
			Host host = new Host(manifest, Console.Out);
			host.Start();
			host.PrintRibbon();
			host.Shutdown();
			return 0;
		}
		if (args.Length == 3 && args[0] == "run")
		{
			Host host = new Host(manifest, Console.Out);
			host.Start();
			Autodesk.Revit.UI.Result result = host.Run(args[1], args[2]);
			host.Shutdown();
			return result == Autodesk.Revit.UI.Result.Failed ? 1 : 0;
		}
		Console.Error.WriteLine("usage: RevitHost [start] | run <FullClassName> <model file>");
		return 2;
	}
}
