using DalneNex.Connect.Common.Data;
using System.Collections.Generic;

namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// Inteface dealing with initialization and loading of specific product featrues and other logic: <br></br>
    /// 1. Details operation -> showing the ui <br></br>
    /// 2. Installation -> showing ui <br></br>
    /// 3. Attachment points -> logic <br></br>
    /// 4. Metallic duck -> logic + ui
    /// 
    /// Main task: deal with featutres set - load settings, reload changes on remote settings chanes
    /// 
    /// Also record feature usage and sent it every some time interval
    /// 
    /// Feature list from final feature settings will help as to determine which feature should be visible/hidden
    /// which feature is still in development with which user restrictions
    /// 
    /// Features can also vary from cloud feature list -> list -> configuration files
    /// 
    /// </summary>
    public interface IConnectModule
    {
        /// <summary>
        /// Key should be one of ConnectModuleKeys; ConnectModuleBase copies it to each feature's
        /// ModuleKey.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Flag indicationg if module is laoded
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// All available features defined and loaded for given module
        /// </summary>
        Dictionary<ConnectFeatureInfo, System.Type> Features { get; }

        /// <summary>
        /// Abstract method to load module logic. It's expected that all modules will have text settings files
        /// which will be stored as model in module app settings property.
        /// </summary>
        void LoadModule<T>(bool checkForUpdates, out T appSettings, params object[] parameters)
            where T : CommonSettings;

        /// <summary>
        /// Public abstract step for updating feature properties after merging features from cloud and features from loaded
        /// settings file. Each module needs to implemented this abstract method as some of the disabled features
        /// need to be hidden or removed from UI. <br></br>
        /// Returns true on successful refresh and false on failure to refresh <br></br>
        /// </summary>
        bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos);

        /// <summary>
        /// Abstract method which determines if connect ribbon tab can be visible. In case when module fails to load
        /// and disable all buttons ribbon tab can be hidden. <br></br>
        /// In order to keep uniformity of module interface imporantant condition has been added:
        /// -> If not returns false module is not loaded
        /// </summary>
        /// <returns>True if module wants to display Connect ribbon tab</returns>
        bool IsRibbonTabVisible();
    }
}
