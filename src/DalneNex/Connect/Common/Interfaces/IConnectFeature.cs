using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Product;

namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// The sender is passed so that one handler can serve many features.
    /// </summary>
    public delegate void FeatureInvokeHandler(IConnectFeature sender, FeatureInvokeEventArgs args);

    /// <summary>
    /// Interface for connect's externally invokeable feature. If implemened externally feature then operalty only <br></br>
    /// IHandledConnectFeature<T> typed interface - where T implements IBaseInsertable<br></br>
    /// properties and methods need to be defined
    /// </summary>
    public interface IConnectFeature
    {
        /// <summary>
        /// Determines if feature is currently enabled - and can be invoked - can be disabled -> in Cloud/Config then disabled feature
        /// is not loaded and in case of internal feature control button can be hidden
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Info is the metadata ConnectModuleBase reads from each feature's static FeatureInfo
        /// property.
        /// </summary>
        ConnectFeatureInfo Info { get; }

        /// <summary>
        /// Defines if MagicLobby should be concealed in the PreOperation step.  This should normally be false, but in
        /// rare occasions there might be dialog boxes that needs to be shown before MagicLobby can be brought forward.
        /// </summary>
        public bool HideBrowserDuringStartPreOperation { get; }

        /// <summary>
        /// Main event invoked when some part of feature if finally executed - providing status and necessary step -> it is used
        /// inside ConnectModule to execute load/save settings/feature statistics etc.
        /// </summary>
        event FeatureInvokeHandler OnFeatureInvoked;

        /// <summary>
        /// Returns product selection control for current feature
        /// </summary>
        T GetProductSelection<T>() where T : ProductSelectionBase;

        /// <summary>
        /// Method executing pre operation actions: <br></br>
        /// 1. Check if bool value isEnabled is true <br></br>
        /// 2. Send FeatureStatus to RevitPluginBase to <br></br>
        /// 3. Get user selection via Main Window => only valid elements will be proceeded futher and will be wrapped
        /// in specific concreted IInsertable (BaseInsertableEquipment or whatever it is)
        /// </summary>
        /// <returns>True if well</returns>
        bool TryStartPreOperation(params object[] parameters);

        /// <summary>
        /// Method executing main operation: <br></br>
        /// 1. Check if bool value isEnabled is true <br></br>
        /// 2. Send FeatureStatus to RevitPluginBase OnFeatureInvoked <br></br>
        /// (on interface level or after failure:
        /// </summary>
        /// <returns>True if well</returns>
        bool TryStartOperation(params object[] parameters);

        /// <summary>
        /// Method executing post operation actions<br></br>
        /// 1. Check if bool value isEnabled is true <br></br>
        /// 2. Send FeatureStatus to RevitPluginBase OnFeatureInvoke <br></br>
        /// (on interface level or after failure)
        /// </summary>
        /// <returns>True if well</returns>
        bool TryStartPostOperation(params object[] parameters);

    }
}
