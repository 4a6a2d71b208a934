// Part of the stand-in for Revit's own start: reads a Revit add-in manifest, loads the add-ins and
// starts their Applications the way Revit does, with a stand-in UIControlledApplication.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

namespace RevitHost;

public class Host
{
	private readonly string manifestPath;

	private readonly TextWriter output;

	private readonly List<IExternalApplication> started = new List<IExternalApplication>();

	public Host(string manifestPath, TextWriter output)
	{
		this.manifestPath = manifestPath;
		this.output = output;
		Entries = ReadManifest(manifestPath);
		UIApplication = new UIControlledApplication(new ControlledApplication());
	}

	public List<AddinEntry> Entries { get; }

	public UIControlledApplication UIApplication { get; }

	public Dictionary<string, Result> StartupResults { get; } = new Dictionary<string, Result>();

	public static List<AddinEntry> ReadManifest(string path)
	{
		return XDocument.Load(path).Root.Elements("AddIn").Select(e => new AddinEntry
		{
			Type = (string)e.Attribute("Type"),
			Name = (string)e.Element("Name"),
			Assembly = (string)e.Element("Assembly"),
			FullClassName = (string)e.Element("FullClassName"),
			Text = (string)e.Element("Text")
		}).ToList();
	}

	public Type LoadType(AddinEntry entry)
	{
		string assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), entry.Assembly);
		Assembly assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
		return assembly.GetType(entry.FullClassName, throwOnError: true);
	}

	public void Start()
	{
		foreach (AddinEntry entry in Entries.Where(e => e.Type == "Application"))
		{
			Result result;
			try
			{
				IExternalApplication application = (IExternalApplication)Activator.CreateInstance(LoadType(entry));
				result = application.OnStartup(UIApplication);
				started.Add(application);
			}
			catch (Exception ex)
			{
				output.WriteLine($"{entry.FullClassName}: {ex}");
				result = Result.Failed;
			}
			StartupResults[entry.FullClassName] = result;
			output.WriteLine($"OnStartup {entry.FullClassName}: {result}");
		}
	}

	public void PrintRibbon()
	{
		foreach (string tab in UIApplication.TabNames)
		{
			output.WriteLine($"Tab {tab}");
			foreach (RibbonPanel panel in UIApplication.GetRibbonPanels(tab))
			{
				output.WriteLine($"  Panel {panel.Name}");
				foreach (RibbonItem item in panel.GetItems())
				{
					output.WriteLine($"    Button {item.Name}: {item.ItemText}{(item.Enabled ? string.Empty : " (disabled)")}");
				}
			}
		}
	}

	public void Shutdown()
	{
		UIApplication.RaiseApplicationClosing();
		foreach (IExternalApplication application in started)
		{
			output.WriteLine($"OnShutdown {application.GetType().FullName}: {application.OnShutdown(UIApplication)}");
		}
	}
}
