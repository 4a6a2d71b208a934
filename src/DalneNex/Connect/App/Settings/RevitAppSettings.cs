using System;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using Newtonsoft.Json;
using RenriRix.Data;
using RenriRix.Data.Config;
using Welvidor.WPFAPI.Utils;

namespace DalneNex.Connect.App.Settings;

/// <summary>
/// The settings of BelviLix Connect for Revit (Settings/App.json), and what it reports about the
/// software it runs with.
/// </summary>
public class RevitAppSettings : CommonSettings
{
	private const string SettingsName = "App";

	public RevitAppSettings(UIControlledApplication application)
	{
		// Application is static, so the last constructed instance decides which Revit
		// TryGetPlatformInfoForReport reads. Before any instance exists it is null, and that
		// method returns null.
		Application = application;
		Load(SettingsName);
	}

	public static UIControlledApplication Application { get; set; }

	[JsonProperty]
	public static ConfigParameter ConfigParameter { get; set; }

	public bool CheckForUpdates { get; set; }

	public string BelviLixVersionForMagiNews => TryGetBelviLixInfoForReport()?.Version?.ToString();

	public static SoftwareInfo TryGetApplicationInfoForReport()
	{
		try
		{
			Assembly assembly = typeof(RevitAppSettings).Assembly;
			return new SoftwareInfo { Name = AssemblyUtils.GetApplicationTitle(), Version = assembly.GetName().Version };
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Null when BelviLix is not loaded in Revit.
	/// </summary>
	public static SoftwareInfo TryGetBelviLixInfoForReport()
	{
		try
		{
			// Takes the first loaded assembly whose simple name is exactly "BelviLix"; the
			// comparison is case-sensitive.
			AssemblyName belvilix = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName()).FirstOrDefault(n => n.Name == "BelviLix");
			return belvilix == null ? null : new SoftwareInfo { Name = belvilix.Name, Version = belvilix.Version };
		}
		catch
		{
			return null;
		}
	}

	public static SoftwareInfo TryGetPlatformInfoForReport()
	{
		try
		{
			var revit = Application.ControlledApplication;
			// VersionNumber must parse as an integer: "2022" becomes version 2022.0, and anything
			// else gives null.
			return new SoftwareInfo { Name = revit.VersionName, Version = new Version(int.Parse(revit.VersionNumber), 0) };
		}
		catch
		{
			return null;
		}
	}
}
