using DalneNex.Connect.Common.Data;
using System;
using System.Linq;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Provides methods to convert buttons to feature info and vice versa.
    /// </summary>
    public static class ButtonExtensions
    {
        /// <summary>
        /// Converts a feature info to a new <see cref="Button"/> of the given type.
        /// </summary>
        public static Button ConvertToButton<T>(this ConnectFeatureInfo info) where T : Button
        {
            // T needs a public parameterless constructor, otherwise Activator throws at runtime.
            T result = Activator.CreateInstance<T>();

            result.ApplyChanges(info);

            return result;
        }

        /// <summary>
        /// Creates a new FeatureInfo instance from a <see cref="Button"/>.
        /// </summary>
        public static ConnectFeatureInfo ConvertToFeatureInfo(this Button button)
        {
            ConnectFeatureInfo featureInfo = new ConnectFeatureInfo();

            // When FeatureKey is null, the key comes from the button name, and a name without the
            // prefix and postfix makes this throw ArgumentException.
            featureInfo.Key = button.FeatureKey ?? ButtonUtils.ButtonNameToFeatureKey(button.ButtonName);
            featureInfo.FeatureGroupKey = button.FeatureGroupKey;
            featureInfo.IsEnabled = button.IsEnabled;
            featureInfo.IsVisible = button.IsVisible;
            return featureInfo;
        }
    }
}
