// Part of the stand-in for Revit's own start: reads a Revit add-in manifest, loads the add-ins and
// starts their Applications the way Revit does, with a stand-in UIControlledApplication.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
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

	/// <summary>An add-in assembly, named relative to the manifest.</summary>
	private Assembly LoadAssembly(string assemblyName)
	{
		string assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), assemblyName);
		return System.Reflection.Assembly.LoadFrom(assemblyPath);
	}

	public Type LoadType(AddinEntry entry)
	{
		Assembly assembly = LoadAssembly(entry.Assembly);
		return assembly.GetType(entry.FullClassName, throwOnError: true);
	}

	/// <summary>A class of any add-in assembly the manifest names.</summary>
	public Type FindType(string fullClassName)
	{
		foreach (string assemblyName in Entries.Select(e => e.Assembly).Distinct())
		{
			Type type = LoadAssembly(assemblyName).GetType(fullClassName);
			if (type != null)
			{
				return type;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs an external command the way Revit does: opens the model file as the active document, builds the command data over
	/// it, calls Execute and prints the result, the message and what changed in the document.
	/// </summary>
	public Result Run(string fullClassName, string modelPath)
	{
		Type type = FindType(fullClassName);
		if (type == null || !typeof(IExternalCommand).IsAssignableFrom(type))
		{
			output.WriteLine($"{fullClassName}: no external command of that name in the add-ins");
			return Result.Failed;
		}
		Application application = new Application();
		UIApplication uiApplication = new UIApplication(application, UIApplication);
		Document document = application.OpenDocumentFile(modelPath);
		uiApplication.ActiveUIDocument = new UIDocument(document);
		ExternalCommandData commandData = new ExternalCommandData { Application = uiApplication };
		ElementSet elements = new ElementSet();
		string message = string.Empty;
		Result result;
		try
		{
			IExternalCommand command = (IExternalCommand)Activator.CreateInstance(type);
			result = command.Execute(commandData, ref message, elements);
		}
		catch (Exception ex)
		{
			// An exception from creating or running the command is printed and counted as Failed,
			// whereas Revit reports it to the user in a dialog.
			output.WriteLine($"{fullClassName}: {ex}");
			result = Result.Failed;
		}
		// The result, message and elements are only printed here, and the change log is printed
		// for any result; Revit itself shows the message to the user when a command returns
		// Failed, and undoes the command's changes when it returns Cancelled or Failed.
		output.WriteLine($"Execute {fullClassName}: {result}");
		output.WriteLine($"Message: {message}");
		foreach (Element element in elements)
		{
			output.WriteLine($"Element: {element}");
		}
		output.WriteLine($"Changes in {document.Title}: {document.ChangeLog.Count}");
		foreach (string change in document.ChangeLog)
		{
			output.WriteLine($"  {change}");
		}
		foreach (RevitCommandId posted in uiApplication.PostedCommands)
		{
			output.WriteLine($"Posted command: {posted}");
		}
		return result;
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
		UIApplication.ControlledApplication.RaiseApplicationInitialized();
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
