using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using DalneNex.Connect.App.Managers.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Commands;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Revit;
using DalneNex.Connect.Revit.Extensions;
using RenriRix;
using RenriRix.Data.Config;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.AboutBox;

namespace DalneNex.Connect.App;

/// <summary>
/// What a Connect application has in common on every platform: start timing, configuration,
/// settings, the feature hub and keeping the ribbon in step with the configuration.
/// </summary>
public abstract class MCCPlatformAppBase
{
	protected string versionNumber;

	protected Stopwatch InitTimer { get; } = new Stopwatch();

	protected abstract ConfigParameter ConfigParameter { get; }

	protected abstract CommonSettings AllCommonSettings { get; }

	protected bool LoadUIOnIdle => AllCommonSettings.LoadUIOnIdle;

	protected RevitUIManager UIManager { get; set; }

	/// <summary>
	/// What the application's about box shows.
	/// </summary>
	public static AboutBoxVM AboutBox { get; private set; }

	protected void InitializeAboutBox()
	{
		AboutBox = new AboutBoxVM(AllCommonSettings.AppName, AssemblyUtils.GetVersionStr());
	}

	/// <summary>
	/// Loads the offline configuration and, unless <paramref name="loadOfflineOnly"/>, the online
	/// one over it. Without the online configuration the application goes on offline.
	/// </summary>
	protected bool TryInitializeConfigManager(bool loadOfflineOnly, bool showErrorsToUser)
	{
		try
		{
			ConfigManager.Initialize(ConfigParameter);
			ConfigManager.LoadOfflineConfig();
		}
		catch (Exception ex)
		{
			ErrorUtils.HandleError(ex, ConnectErrorCode.ErrorConfigManagerOfflineInitializationFailed, showErrorsToUser);
			return false;
		}
		return loadOfflineOnly || TryLoadOnlineConfig();
	}

	private bool TryLoadOnlineConfig()
	{
		try
		{
			ConfigManager.LoadOnlineConfig();
			return true;
		}
		catch (Exception ex)
		{
			ErrorUtils.LogMessage($"Online configuration not loaded, {ConfigManager.ConfigLoadStatus} configuration in use: {ex.Message}", ConnectErrorLevel.WARNING, ConnectErrorCode.ErrorConfigManagerOnlineInitializationFailed);
			return false;
		}
	}

	/// <summary>
	/// Loads the online configuration in the background and then applies it to the modules' ribbon
	/// buttons on the calling (UI) thread. Where that thread takes no work later, the update is
	/// done at once when <paramref name="syncIfIdleFails"/>.
	/// </summary>
	protected void UpdateConfigAndUIAsync(bool syncIfIdleFails)
	{
		TaskScheduler uiScheduler;
		try
		{
			uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
		}
		catch (InvalidOperationException ex)
		{
			ErrorUtils.LogMessage("The UI cannot be updated later: " + ex.Message, ConnectErrorLevel.WARNING);
			if (syncIfIdleFails)
			{
				TryLoadOnlineConfig();
				UpdateUI();
			}
			return;
		}
		Task.Run(TryLoadOnlineConfig).ContinueWith(_ => UpdateUI(), uiScheduler);
	}

	private void UpdateUI()
	{
		UIManager.TryUpdateUI(ConfigManager.Feature.GetFeatures<ConnectFeatureInfo>());
	}

	/// <summary>
	/// Links the reload command (DalneNex.Connect.Common's ReloadCommandLogic) to this application's ribbon and
	/// configuration: the ribbon is brought in step with the configuration in use, then the online
	/// configuration is loaded and applied. No module's settings name a reload button, so the
	/// button links stay unset.
	/// </summary>
	protected void TryInitReloadButtonLinks()
	{
		try
		{
			ReloadCommandLogic.ReloadRibbonAfterChange = UpdateUI;
			ReloadCommandLogic.ReloadConfig = () =>
			{
				if (TryLoadOnlineConfig())
				{
					UpdateUI();
				}
			};
		}
		catch (Exception ex)
		{
			ErrorUtils.HandleError(ex);
		}
	}

	protected abstract void InitializeFeatureHub();

	protected void InitializeFeatureHub(string featureInfoPropertyName, Type commandType)
	{
		FeatureHub.Initialize(featureInfoPropertyName, commandType, new[] { GetType().Assembly }.Concat(DynamicMCCAppLoader.Assemblies));
	}
}
