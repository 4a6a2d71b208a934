/*
 * Revit external application entry point for the ELTEZA module. On standalone startup it loads the
 * module settings into the static AllSettings and then builds the ribbon UI through the base
 * class. Later feature updates apply the changes, push the feature info onto the settings' buttons
 * and refresh the UI. Because AllSettings is static, other classes can read it once startup has
 * succeeded, and it must be loaded before they do.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit.ELTEZA.Settings;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DalneNex.Connect.Revit.ELTEZA
{
    [TransactionAttribute(TransactionMode.Manual)]
    public class MCCApp : MCCAppBase, IExternalApplication, IConnectModule
    {
        public override string Key { get; protected set; } = "ELTEZA";

        public static AppSettings AllSettings { get; private set; }


        public Result OnStartup(UIControlledApplication application)
        {
            // When not running standalone, startup returns Cancelled without loading settings or
            // UI.
            if (!IsStandalone)
                return Result.Cancelled;

            var checkForStatus = InitializeOnStartup(application, true);
            // The UI is built only when settings loaded successfully; otherwise startup reports
            // Failed.
            return checkForStatus == Result.Succeeded ? this.InitializeModuleUIOnStartup(application) : Result.Failed;
        }
        public override Result InitializeOnStartup(UIControlledApplication application, bool checkForUpdates)
        {
            try
            {
                LoadModule(checkForUpdates, out AppSettings settings, application);
                AllSettings = settings;
            }
            catch (Exception ex)
            {
                ErrorUtils.LogMessage(ex.ToString(), Common.Enums.ConnectErrorLevel.FATAL, Common.Enums.ConnectErrorCode.ErrorModuleLoadFailed);
                // AllSettings can still be null if loading failed before it was ever assigned, so
                // the dialog title falls back to Key.
                TaskDialog.Show(AllSettings?.AppName ?? Key, ex.Message, TaskDialogCommonButtons.Close, TaskDialogResult.Close);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        public override bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos)
        {
            ApplyChanges(featureInfos);
            // Runs after ApplyChanges and before the UI refresh, so the rebuilt UI reflects the
            // updated button settings.
            AllSettings.ApplyFeatureInfosToButtons(featureInfos);

            return TryUpdateModuleUI();
        }

        public override Result InitializeModuleUIOnStartup(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos = null)
        {
            // With no feature info, the buttons keep the state they had in the loaded settings.
            if (featureInfos != null)
            {
                AllSettings.ApplyFeatureInfosToButtons(featureInfos);
            }
            return base.InitializeModuleUIOnStartup(AllSettings, application);
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }

}
