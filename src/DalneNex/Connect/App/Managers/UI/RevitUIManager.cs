using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Interfaces;

namespace DalneNex.Connect.App.Managers.UI;

/// <summary>
/// Keeps the loaded modules' ribbon buttons in step with the configuration.
/// </summary>
public class RevitUIManager
{
	private readonly Dictionary<IConnectModule, IExternalApplication> modules;

	public RevitUIManager(UIControlledApplication application, Dictionary<IConnectModule, IExternalApplication> modules)
	{
		this.modules = modules;
	}

	/// <summary>
	/// Gives each module the feature infos of its own key; false when a module's update failed.
	/// </summary>
	public bool TryUpdateUI(List<ConnectFeatureInfo> featureInfos)
	{
		bool success = true;
		foreach (IConnectModule module in modules.Keys)
		{
			try
			{
				success &= module.TryUpdateModuleFeaturesAndUI(featureInfos.Where(f => f.ModuleKey == module.Key).ToList());
			}
			catch (Exception ex)
			{
				ErrorUtils.HandleError(ex, ConnectErrorCode.ErrorRibbonUIUpdateFailed);
				success = false;
			}
		}
		return success;
	}
}
