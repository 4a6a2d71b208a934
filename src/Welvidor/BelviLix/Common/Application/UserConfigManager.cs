/*
 * Keeps one user configuration in memory, loaded from an XML file, and stores each view model's
 * restorable state in it as a dialog config keyed by an id. ReadFile must run first: it sets the
 * file path and the config object that every other method reads. It falls back to a new default
 * config when the file is missing or unreadable. SaveState flattens a view model's state into
 * string items and nested configs, then writes the whole file. GetRestorableState rebuilds the
 * same shape as a dictionary and hands it back to the state object.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Common.Application
{
    /// <summary>
    /// Each property returns its own name as a fixed string, so these ids stay stable across runs
    /// of the program.
    /// </summary>
    public struct UserConfigIds
    {
        public static string WireDrawToolbar { get => "WireDrawToolbar"; }
        public static string WireDrawOptions { get => "WireDrawOptions"; }
    }

    #region User configs handling

    public class UserConfigManager : IVMStateProvider
    {
        /// <summary>
        /// Created on the first read of Instance and shared by all callers from then on.
        /// </summary>
        private static UserConfigManager instance;

        /// <summary>
        /// Set by ReadFile and reused by SaveDialogConfig, so every save goes back to the file that
        /// was last read.
        /// </summary>
        private string userConfigPath;
        private UserConfig userConfig;

        private UserConfigManager()
        {
        }

        public static UserConfigManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new UserConfigManager();
                return instance;
            }
        }

        /// <summary>
        /// Always returns true. Load and save failures are only traced, so the config that comes
        /// out is either the parsed file or a new default one.
        /// </summary>
        public bool ReadFile(string configFilePath)
        {
            // Cleared first so that a failed parse leaves null, and the default branch below then
            // runs.
            userConfig = null;
            userConfigPath = configFilePath;
            if (System.IO.File.Exists(configFilePath))
            {
                try
                {
                    userConfig = SerializeXmlBase.FromXmlFile<UserConfig>(configFilePath);
                }
                catch (System.Exception e)
                {
                    MTrace.WriteLine(MTrace.Error, "UserConfig file open failed: " + e.Message);
                }
            }
            if (userConfig == null) // No file or corrupted content in the file. Write new.
            {
                // A missing or unparseable file is replaced by a config built from fixed
                // constructor arguments. It is written back so the next run finds a valid file. If
                // that write fails, the in-memory config is still used.
                userConfig = new UserConfig("MRV", "211");
                try
                {
                    userConfig.SaveToFile(configFilePath);
                }
                catch (System.Exception e)
                {
                    MTrace.WriteLine(MTrace.Error, "UserConfig file initialization failed: " + e.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first dialog config whose Id equals the given id, or null with false when
        /// there is none. userConfig must already be loaded by ReadFile.
        /// </summary>
        public bool GetDialogConfig(string id, out DialogConfig dialogConfig)
        {
            dialogConfig = userConfig.DialogConfigs.Where(x => x.Id.Equals(id)).FirstOrDefault();
            if (dialogConfig != null)
                return true;
            return false;
        }

        /// <summary>
        /// Replaces the entry with the same Id in place, keeping its position, or appends the new
        /// one. It then rewrites the whole file and returns false only when SaveToFile reports a
        /// status other than Success.
        /// </summary>
        public bool SaveDialogConfig(DialogConfig dialogConfig)
        {
            var item = userConfig.DialogConfigs.Where(x => x.Id.Equals(dialogConfig.Id)).FirstOrDefault();
            int index = userConfig.DialogConfigs.IndexOf(item);
            if (index != -1)
                userConfig.DialogConfigs[index] = dialogConfig;
            else
                userConfig.DialogConfigs.Add(dialogConfig);

            FileStatus fileStatus = userConfig.SaveToFile(userConfigPath);
            if (fileStatus != FileStatus.Success)
            {
                MTrace.WriteLine(MTrace.Error, "UserConfig file save failed: " + fileStatus.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null or empty id counts as no stored state, so no lookup is made.
        /// </summary>
        public bool HasStateForVm(string vmId)
        {
            if (string.IsNullOrEmpty(vmId))
                return false;
            DialogConfig dialogConfig = null;
            return GetDialogConfig(vmId, out dialogConfig);
        }

        /// <summary>
        /// Returns false, with an empty version and a fresh VMState, when no config exists for
        /// vmId. Otherwise the flat items and the nested configs are merged into one dictionary:
        /// each nested config becomes a sub-dictionary under its own Id.
        /// </summary>
        public bool GetRestorableState(IRestorableVM vm, string vmId, out string restoredVersion, out VMState state)
        {
            restoredVersion = String.Empty;
            state = new VMState();
            DialogConfig dialogConfig = null;
            if (!GetDialogConfig(vmId, out dialogConfig))
                return false;
            // Item Ids must be unique within a config, and a nested config Id must not equal an
            // item Id, because ToDictionary and Add throw on duplicate keys.
            Dictionary<string, object> restoreState = dialogConfig.Items.ToDictionary(x => x.Id, x => (object)x.Value);
            restoredVersion = dialogConfig.Version;
            if (dialogConfig.NestedConfigs != null)
            {
                foreach (DialogConfig nestedConfig in dialogConfig.NestedConfigs)
                {
                    Dictionary<string, object> stateDict = nestedConfig.Items.ToDictionary(x => x.Id, x=>(object)x.Value);
                    restoreState.Add(nestedConfig.Id, stateDict);
                }
            }

            state.InitFromConfig(vm as VMBase, new RestorableStringValueBuilder(), restoreState);
            return true;
        }

        /// <summary>
        /// The reverse of GetRestorableState. Example: {"Width":"10", "Grid":{"Rows":"3","X":5}}
        /// gives item Width=10 and a nested config Grid holding only Rows=3. Values that are
        /// neither strings nor dictionaries are dropped, and so are non-string entries inside a
        /// dictionary.
        /// </summary>
        public bool SaveState(IRestorableVM vm, string vmId, VMState state)
        {
            DialogConfig dialogConfig = new DialogConfig(vmId, vm.RestorableUserConfigVersion);
            Dictionary<string, object> configItems = state.ValuesForConfig(vm as VMBase, new RestorableStringValueBuilder());
            foreach (var configItem in configItems)
            {
                if (configItem.Value as string != null)
                {
                    dialogConfig.Items.Add(new DialogConfigItem(configItem.Key, configItem.Value as string));
                }
                else if (configItem.Value is Dictionary<string,object>)
                {
                    // Created only when a dictionary value appears, so a config with no nested
                    // state keeps NestedConfigs as null, which GetRestorableState checks for.
                    if (dialogConfig.NestedConfigs == null)
                        dialogConfig.NestedConfigs = new List<DialogConfig>();
                    DialogConfig nestedConfig = new DialogConfig();
                    nestedConfig.Id = configItem.Key;
                    var itemDict = configItem.Value as Dictionary<string, object>;
                    foreach (var item in itemDict)
                    {
                        var s = item.Value as string;
                        if (s != null)
                        {
                            nestedConfig.Items.Add(new DialogConfigItem(item.Key, s));
                        }
                    }
                    // A nested config with no string entries is not stored at all.
                    if (nestedConfig.Items.Count > 0)
                        dialogConfig.NestedConfigs.Add(nestedConfig);
                }
            }
            return SaveDialogConfig(dialogConfig);
        }
    }

    #endregion
}
