using BelviLix.Plugins;
using DalneNex.Connect.Common.Extensions;
using DalneNex.Connect.Common.Interfaces;
using RenriRix.Data;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// Abstact class with properties and methods for connect module to inherit
    /// </summary>
    public abstract class ConnectModuleBase : IConnectModule
    {
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Public property used for determination if current object was loaded inside connect app/rfa -> false 
        /// or created standalone (it is WPF api child with interface) -> true
        /// </summary>
        public bool IsStandalone { get => !AssemblyUtils.IsModuleLoaded("DalneNex.Connect.App"); }

        /// <summary>
        /// Abstract string property for module key -> should be listed in ConnectModuleKeys
        /// </summary>
        public abstract string Key { get; protected set; }

        /// <summary>
        /// Flag indicationg if module is laoded
        /// </summary>
        public bool IsLoaded { get; protected set; } = false;

        /// <summary>
        /// All available features defined and loaded for given module
        /// ConnectFeatureInfo -> dll type mapping
        /// </summary>
        public Dictionary<ConnectFeatureInfo, Type> Features { get; set; }

        /// <summary>
        /// Abstract method to load module logic. It's expected that all modules will have text settings files
        /// which will be stored as model in module app settings property. <br></br>
        /// Each derived module needs to assign all available features to the Features property. 
        /// <para>
        /// Helper method: <br></br>
        /// InitializeFeatureListForModule(Assembly assembly), where param assembly is the assembly of current module dll. <br></br>
        /// Helper method feature requirement: <br></br>
        /// 1.   Make sure all features are decalred as public/internal classes <br></br>
        /// 2.   Make sure given dll contains public static readonly properties "FeatureInfo" 
        /// of type "ConectFeatureInfo" <br></br>
        /// 3.   Make sure those features are then assigned for each ConnectFeatureInfo which holds information about which feature is assigned to given dll type
        /// </para>
        /// </summary>
        public abstract void LoadModule<T>(bool checkForUpdates, out T appSettings, params object[] parameters) where T : CommonSettings;

        /// <summary>
        /// <para>
        /// Public abstract step for updating feature properties after merging features from cloud and features from loaded
        /// settings file. Each module needs to implemented this abstract method as some of the disabled features
        /// need to be hidden or removed from UI. <br></br>
        /// Returns true on successful refresh and false on failure to refresh <br></br>
        /// </para>
        /// <para>
        /// Helper method: <br></br>
        /// foreach (ConnectFeatureInfo feature in Features.Keys) -> Apply(Get changed feature)
        /// Helper method FreatureInfo extension method Apply, Get changed feature linq 
        /// </para>
        /// </summary>
        public abstract bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos);

        /// <summary>
        /// Public method for updating feautures dictionary from incoming list of feature data
        /// </summary>
        public void ApplyChanges(List<ConnectFeatureInfo> featureInfos)
        {
            // A null list leaves every feature unchanged; an empty list matches nothing and does
            // the same.
            if (featureInfos == null)
                return;

            // Features must already be filled by InitializeFeatureListForModule, or this throws on
            // a null dictionary.
            foreach (ConnectFeatureInfo feature in Features.Keys)
            {
                // Only the first entry with a matching key is applied, so later duplicates in the
                // incoming list are ignored.
                FeatureData data = featureInfos.FirstOrDefault(fi => fi.Key == feature.Key);
                if (data != null)
                    feature.ApplyChanges(data);
            }
        }

        /// <summary>
        /// <para>Helper method for initializing features list for module</para>
        /// <para>
        /// Helper method feature requirement: <br></br>
        /// 1.   Make sure all features are decalred as public/internal classes <br></br>
        /// 2.   Make sure given dll contains public static readonly properties "FeatureInfo" 
        /// of type "ConectFeatureInfo" <br></br>
        /// 3.   Make sure those features are then assigned for each ConnectFeatureInfo which holds information about which feature is assigned to given dll type
        /// </para>
        /// </summary>
        protected void InitializeFeatureListForModule<I>(Assembly assembly)
        {
            // The dictionary is rebuilt from scratch, so calling this again drops any changes
            // applied earlier.
            Features = new Dictionary<ConnectFeatureInfo, Type>();
            Type iType = typeof(I);
            List<Type> types = assembly.GetTypes()
                                       .Where(t => !t.IsAbstract && iType.IsAssignableFrom(t) && iType != t)
                                       .ToList();

            // Types marked with IIgnoreFeature are removed before validation, so they need neither
            // IConnectFeature nor FeatureInfo.
            iType = typeof(IIgnoreFeature);
            types = types.Where(t => !iType.IsAssignableFrom(t))
                         .ToList();

            iType = typeof(IConnectFeature);
            foreach (Type type in types)
            {
                // Any remaining type that does not implement IConnectFeature aborts the whole
                // load, not just that type.
                if (!iType.IsAssignableFrom(type))
                    throw new Exception($"All features must implement {iType.Name}!");

                string propName = "FeatureInfo";
                // FeatureInfo may be public or non-public, but it must be static, since it is read
                // with a null target.
                PropertyInfo prop = type.GetProperty(propName, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);

                // Two types returning the same ConnectFeatureInfo instance make Add throw on the
                // duplicate key.
                if (prop != null)
                    Features.Add((ConnectFeatureInfo)prop.GetValue(null), type);
                else
                    throw new Exception($"Feature named '{type.FullName}' is missing {propName} property. " +
                        $"Each feature must have static {propName} property with preassigned {nameof(ConnectFeatureInfo)} value!");
            }

            // ModuleKey is stamped after all types are collected, using this module's Key, which
            // must be set before this is called.
            foreach (ConnectFeatureInfo feature in Features.Keys)
                feature.ModuleKey = Key;
        }

        /// <summary>
        /// Abstract method which determines if connect ribbon tab can be visible. In case when module fails to load
        /// and disable all buttons ribbon tab can be hidden. <br></br>
        /// In order to keep uniformity of module interface imporantant condition has been added:
        /// -> If not returns false module is not loaded
        /// </summary>
        /// <returns>True if module wants to display Connect ribbon tab</returns>
        public abstract bool IsRibbonTabVisible();
    }
}
