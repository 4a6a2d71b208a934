/*
 * Starts the add-in inside Revit and loads its modules. On startup it records runtime details,
 * picks the UI culture and builds settings inside that culture scope. It then sets up the config
 * manager, optionally checks for updates, opens the news handler, and initializes each built-in
 * module followed by any extension modules. Each module that comes back non-null is stored in the
 * static Apps dictionary. That dictionary then goes to the RevitUIManager, so modules must finish
 * loading before the manager is built. The news window is closed from the ApplicationClosing
 * event, because OnShutdown does no work.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.App.Managers.UI;
using DalneNex.Connect.App.Settings;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit;
using DalneNex.Connect.Revit.Zalvevel;
using DalneNex.Connect.Revit.Extensions;
using DalneNex.Connect.Revit.Caldalix;
using DalneNex.Connect.Revit.Generic;
using DalneNex.Connect.Revit.ELTEZA;
using DalneNex.Connect.Revit.ManufacturerTemplate;
using DalneNex.Connect.Revit.TalleLor;
using DalneNex.Connect.Revit.Welvidor;
using DalneNex.Connect.Revit.Dalnebex;
using DalneNex.Connect.Revit.Bratano;
using DalneNex.Connect.Revit.Evsario;
using DalneNex.Connect.Revit.Wide;
using RenriRix;
using RenriRix.Data;
using RenriRix.Data.Config;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.AboutBox;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DalneNex.Connect.Revit.SymeRel;
using RevitApplicationServices = Autodesk.Revit.ApplicationServices;

namespace DalneNex.Connect.App;

[Transaction(TransactionMode.Manual)]
public sealed class MCCRevitApp : MCCPlatformAppBase, IExternalApplication
{
	/// <summary>
	/// Created during startup only after settings and the config manager are ready, so it stays
	/// null if startup fails earlier.
	/// </summary>
	private MagiNewsHandler maginews;

	/// <summary>
	/// Static and shared by every instance, keyed by module. Add throws when an equal key is
	/// already present, and LoadAppModules catches and logs that per module.
	/// </summary>
	private static Dictionary<IConnectModule, IExternalApplication> Apps { get; } = new Dictionary<IConnectModule, IExternalApplication>();

	protected override ConfigParameter ConfigParameter => RevitAppSettings.ConfigParameter;

	private UIControlledApplication Application { get; set; }

	protected override CommonSettings AllCommonSettings => AllSettings;

	/// <summary>
	/// Assigned inside the culture scope of OnStartup; it is null before startup reaches that
	/// point.
	/// </summary>
	public static RevitAppSettings AllSettings { get; private set; }

	public static FeatureHub FeatureHub { get; set; }

	public Result OnStartup(UIControlledApplication application)
	{
		try
		{
			// The flag is set for the whole startup and cleared in the finally block, so it is
			// reset even when startup fails.
			ConfigManager.IsInsideConnectCode = true;
			ErrorUtils.LogMessage($"OnStartup for {AssemblyUtils.GetApplicationTitle()}");
			// The timer runs across module loading, so the elapsed times logged in LoadAppModules
			// are measured from this start.
			InitTimer.Start();
			// Runs before the settings are built, so runtime info and the static Application
			// references are already set when later steps use them.
			InitializeControllerRuntime(application);
			ErrorUtils.LogMessage(GetType().Name + " OnStartup");
			Application = application;
			versionNumber = Application.ControlledApplication.VersionNumber;
			RevitApplicationServices.LanguageType language = Application.ControlledApplication.Language;
			Application.ApplicationClosing += Application_ApplicationClosing;
			// The out flag only decides whether the log line below gets the extra language text.
			string uILanguage = MCCRevitUtils.GetUILanguage(versionNumber, language, out var belvilixLanguager);
			// Settings, the about box, the config manager, news and modules are all set up inside
			// this disposable culture scope, and it is disposed even if one of them throws.
			using (CultureSettings cultureSettings = new CultureSettings(uILanguage))
			{
				CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
				ErrorUtils.LogMessage($"Localization is '{currentUICulture.DisplayName}' ({currentUICulture.Name}). Revit LanguageType value is '{language.ToString()} = {(int)language}'{(belvilixLanguager ? " and BelviLix language is '" + uILanguage + "'" : string.Empty)}.");
				AllSettings = new RevitAppSettings(Application);
				InitializeAboutBox();
				ConfigManager.DialogTitle = AllSettings.AppName;
				TryInitializeConfigManager(LoadUIOnIdle, true);
				// The update check is started only when the setting allows it, and the call is not
				// awaited here.
				if (AllSettings.CheckForUpdates)
				{
					AllSettings.PluginUpdater.TryCheckForUpdateAsync();
				}
				maginews = new MagiNewsHandler(versionNumber, AllSettings.BelviLixVersionForMagiNews);
				maginews.LaunchMagiNews();
				LoadModulesAndFeatures(Application);
			}
			InitTimer.Stop();
			ErrorUtils.LogMessage($"Connect initialized in time {InitTimer.Elapsed}.");
		}
		catch (Exception ex)
		{
			// Any startup exception is shown to the user and reported to Revit as Failed. Modules
			// already added to Apps before the failure stay there.
			ErrorUtils.HandleError(ex, ConnectErrorCode.FatalErrorDefault, showToUser: true);
			return Result.Failed;
		}
		finally
		{
			ConfigManager.IsInsideConnectCode = false;
		}
		return Result.Succeeded;
	}

	private void InitializeControllerRuntime(UIControlledApplication application)
	{
		// These are assigned before the report-info getters below are called.
		RevitAppSettings.Application = application;
		MCCRevitUtils.Application = application;
		ControllerRuntimeInfo runtimeInfo = new ControllerRuntimeInfo
		{
			TempDirName = "BelviLix Connect for Revit " + AssemblyUtils.GetVersionStr(),
			DialogTitle = "BelviLix Connect " + AssemblyUtils.GetVersionStr(),
			EOWPNamePrefix = "mccr",
			Application = RevitAppSettings.TryGetApplicationInfoForReport(),
			BelviLix = RevitAppSettings.TryGetBelviLixInfoForReport(),
			Platform = RevitAppSettings.TryGetPlatformInfoForReport()
		};
		// The pattern needs a non-null Platform and Version with Major of at least 100, which
		// guarantees at least three digits for the Substring. For example, Major 2024 becomes
		// "2024", its last two characters are "24", and the prefix becomes "mccr24". A Major of 24
		// leaves "mccr".
		if (runtimeInfo.Platform?.Version is { Major: >= 100 })
		{
			string str = runtimeInfo.Platform.Version.Major.ToString();
			runtimeInfo.EOWPNamePrefix += str.Substring(str.Length - 2, 2);
		}
		ConfigManager.InitializeRuntime(runtimeInfo);
	}

	private void LoadModulesAndFeatures(UIControlledApplication application)
	{
		List<ConnectFeatureInfo> featureInfos = null;
		// When UI loads on idle, featureInfos stays null and each module's UI is set up without a
		// feature list. Config and UI are then updated asynchronously after the UIManager exists.
		if (!LoadUIOnIdle)
		{
			featureInfos = ConfigManager.Feature.GetFeatures<ConnectFeatureInfo>();
		}
		LoadAppModules(application, featureInfos);
		// Receives the Apps dictionary itself after it has been filled.
		UIManager = new RevitUIManager(application, Apps);
		if (LoadUIOnIdle)
		{
			UpdateConfigAndUIAsync(syncIfIdleFails: true);
		}
	}

	protected override void InitializeFeatureHub()
	{
		// Passes the type name and the Revit command interface on to the shared base overload.
		string featureInfoTypeName = "FeatureInfo";
		Type commandType = typeof(IExternalCommand);
		InitializeFeatureHub(featureInfoTypeName, commandType);
	}

	private void LoadAppModules(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		ErrorUtils.LogMessage($"({InitTimer.Elapsed}) Loading application modules...");
		// The order of this list is the order in which modules are initialized and added to Apps.
		List<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<IConnectModule, IExternalApplication>>> list =
		[
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeWelvidorAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeGenericAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeTalleLorAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializePurusnAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeEvsarioAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeBratanoAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeZalvevelAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeWideAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeSymeRelAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeELTEZAAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeCaldalixAppModule(app, fi),
			(UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeManufacturerTemplateAppModule(app, fi)
		];
		ErrorUtils.LogMessage($"({InitTimer.Elapsed}) Including extension modules...");
		// Extension modules are appended after the built-ins, and only when the loader returned a
		// non-empty list.
		if (TryGetFuncsForTryInitializeExtensionAppModules(application, out var dynamicFuncs) && dynamicFuncs != null && dynamicFuncs.Count > 0)
		{
			list.AddRange(dynamicFuncs);
		}
		ErrorUtils.LogMessage($"({InitTimer.Elapsed}) Initializing all modules");
		foreach (Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<IConnectModule, IExternalApplication>> item in list)
		{
			try
			{
				// A null tuple means the module was skipped or failed, and it is not registered.
				// TryInitializeAppModule already catches its own errors, so this catch mainly logs
				// a duplicate key from Add and keeps the loop going.
				Tuple<IConnectModule, IExternalApplication> tuple = item(application, featureInfos);
				if (tuple != null)
				{
					Apps.Add(tuple.Item1, tuple.Item2);
				}
			}
			catch (Exception ex)
			{
				ErrorUtils.LogMessage(ex.ToString(), ConnectErrorLevel.ERROR);
			}
		}
		// These run once, after every module has been tried.
		TryInitReloadButtonLinks();
		InitializeFeatureHub();
		ErrorUtils.LogMessage($"({InitTimer.Elapsed}) Application modules loaded.");
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeWelvidorAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		// Each call creates a new module instance. The module's own code decides whether it
		// initializes.
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Welvidor.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeManufacturerTemplateAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.ManufacturerTemplate.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeCaldalixAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Caldalix.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeTalleLorAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.TalleLor.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeGenericAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Generic.MCCApp(), application, featureInfos);
	}

	/// <summary>
	/// This entry creates the Dalnebex module even though its name says otherwise.
	/// </summary>
	private Tuple<IConnectModule, IExternalApplication> TryInitializePurusnAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Dalnebex.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeEvsarioAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Evsario.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeBratanoAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Bratano.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeZalvevelAppModule(UIControlledApplication app, List<ConnectFeatureInfo> fi)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Zalvevel.MCCApp(), app, fi);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeWideAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.Wide.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeSymeRelAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.SymeRel.MCCApp(), application, featureInfos);
	}

	private Tuple<IConnectModule, IExternalApplication> TryInitializeELTEZAAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		return TryInitializeAppModule(new DalneNex.Connect.Revit.ELTEZA.MCCApp(), application, featureInfos);
	}

	private bool TryGetFuncsForTryInitializeExtensionAppModules(UIControlledApplication application, out List<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<IConnectModule, IExternalApplication>>> dynamicFuncs)
	{
		try
		{
			// Returns false both for a null list and for a load exception. In either case only the
			// built-in modules load.
			dynamicFuncs = GetFuncsForTryInitializeExtensionAppModules(application);
			return dynamicFuncs != null;
		}
		catch (Exception ex)
		{
			// An extension load failure is shown to the user but does not stop the built-in
			// modules.
			ErrorUtils.HandleError(ex, ConnectErrorCode.ErrorExtensionsLoadFailed, showToUser: true);
			dynamicFuncs = null;
			return false;
		}
	}

	private List<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<IConnectModule, IExternalApplication>>> GetFuncsForTryInitializeExtensionAppModules(UIControlledApplication application)
	{
		// Each loaded module instance is wrapped in a function that captures it, so it is
		// initialized later in LoadAppModules order. A null result from the loader stays null.
		return DynamicMCCAppLoader.LoadDynamicModules()?.ConvertAll<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<IConnectModule, IExternalApplication>>>((MCCAppBase mccApp) => (UIControlledApplication app, List<ConnectFeatureInfo> fi) => TryInitializeAppModule(mccApp, app, fi));
	}

	public Tuple<IConnectModule, IExternalApplication> TryInitializeAppModule(MCCAppBase appModule, UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
	{
		try
		{
			if (appModule == null)
			{
				return null;
			}
			// Keeps only the features whose ModuleKey matches this module. For example, keys A, B,
			// A with module key A leave two features, and a null list stays null.
			featureInfos = featureInfos?.Where((ConnectFeatureInfo f) => f.ModuleKey == appModule.Key).ToList();
			Tuple<IConnectModule, IExternalApplication> tuple = new Tuple<IConnectModule, IExternalApplication>(appModule, appModule as IExternalApplication);
			// A module that does not implement IExternalApplication is dropped here before any
			// initialization.
			if (tuple.Item1 == null || tuple.Item2 == null)
			{
				return null;
			}
			// UI setup happens only after a successful startup. The tuple is returned either way,
			// so a module whose startup fails is still registered in Apps.
			if (appModule.InitializeOnStartup(application, false) == Result.Succeeded)
			{
				appModule.InitializeModuleUIOnStartup(application, featureInfos);
			}
			return tuple;
		}
		catch (Exception ex)
		{
			// Shown to the user as a module initialization error. Returning null keeps the module
			// out of Apps.
			ErrorUtils.HandleError(ex, ConnectErrorCode.ErrorModuleInitializationFailed, showToUser: true);
			return null;
		}
	}

	/// <summary>
	/// Unlike TryInitializeAppModule, this ignores the startup result, does no UI setup and does
	/// not add the module to Apps.
	/// </summary>
	public Tuple<IConnectModule, IExternalApplication> TryLoadAppModule(string appModuleClassFullName, UIControlledApplication application)
	{
		try
		{
			// throwOnError makes an unknown type name throw, and the catch below handles it.
			// Activator needs a public parameterless constructor.
			object obj = Activator.CreateInstance(Type.GetType(appModuleClassFullName, throwOnError: true));
			Tuple<IConnectModule, IExternalApplication> tuple = new Tuple<IConnectModule, IExternalApplication>(obj as IConnectModule, obj as IExternalApplication);
			if (tuple.Item1 == null || tuple.Item2 == null)
			{
				return null;
			}
			// Both interfaces are required, and the object must also derive from MCCAppBase before
			// it can be started.
			if (!(tuple.Item1 is MCCAppBase mCCAppBase))
			{
				return null;
			}
			mCCAppBase.InitializeOnStartup(application, false);
			return tuple;
		}
		catch (Exception ex)
		{
			ErrorUtils.HandleError(ex);
			return null;
		}
	}

	public Result OnShutdown(UIControlledApplication application)
	{
		// Nothing is released here; the news window is closed from the ApplicationClosing handler.
		return Result.Succeeded;
	}

	private void Application_ApplicationClosing(object sender, Autodesk.Revit.UI.Events.ApplicationClosingEventArgs e)
	{
		// The null check covers the case where startup failed before the handler was created.
		maginews?.CloseMagiNews();
	}
}
