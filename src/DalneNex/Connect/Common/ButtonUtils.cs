using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Provides utilities to handle converting and applying feature infos to ribbon buttons.
    /// </summary>
    public static class ButtonUtils
    {
        private const string buttonNamePrefix = "MCC";
        private const string buttonNamePostfix = "Button";
        private const int oldTooltipSize = 355;
        private const int new2022TooltipSize = 340;
        public static int RibbonTooltipWidthPx { get; private set; } = oldTooltipSize;

        /// <summary>
        /// Uses the older tooltip width of 355px. This is the default.
        /// </summary>
        public static void UseOlderTooltipSize() => RibbonTooltipWidthPx = oldTooltipSize;
        /// <summary>
        /// Changes the tooltip width to 340px.
        /// </summary>
        public static void Use2022TooltipSize() => RibbonTooltipWidthPx = new2022TooltipSize;

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons.
        /// </summary>
        /// <param name="buttons">Old ribbon buttons which will be mapped with feature infos using featureKey.</param>
        /// <param name="infos">Connect feature infos which will be mapped with ribbon buttons using featureKey.</param>
        public static void ApplyChanges(this IEnumerable<Button> buttons, IEnumerable<ConnectFeatureInfo> infos)
        {
            Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping = buttons.MapButtonsToInfos(infos);

            ApplyChanges(buttonToInfoMapping);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons. Use <paramref name="panelName"/> for title text of the new panel.
        /// </summary>
        /// <param name="buttons">Old ribbon buttons which will be mapped with feature infos using featureKey.</param>
        /// <param name="infos">Connect feature infos which will be mapped with ribbon buttons using featureKey.</param>
        /// <param name="panelName">New name for the ribbon panel of the given buttons.</param>
        public static void ApplyChanges(this IEnumerable<Button> buttons, IEnumerable<ConnectFeatureInfo> infos, out string panelName)
        {
            Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping = buttons.MapButtonsToInfos(infos);

            ApplyChanges(buttonToInfoMapping, out panelName);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons. Use <paramref name="panelName"/> for title text of the new panel.
        /// </summary>
        /// <param name="buttonToInfoMapping">Mapping between buttons and feature infos.</param>
        /// <param name="panelName">New name for the ribbon panel of the given buttons.</param>
        public static void ApplyChanges(Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping, out string panelName)
        {
            // The panel name is taken from all mapped infos, placeholders included. Those have no
            // manufacturer name, so they add nothing to it.
            panelName = GetPanelName(buttonToInfoMapping.Values);

            ApplyChanges(buttonToInfoMapping);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons.
        /// </summary>
        /// <param name="buttonToInfoMapping">Mapping between buttons and feature infos.</param>
        public static void ApplyChanges(Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping)
        {
            // Data is applied before images, so each button is keyed and its visibility set even
            // if image loading fails.
            ApplyOnlyDataChanges(buttonToInfoMapping);

            ApplyOnlyImageChanges(buttonToInfoMapping);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon button.
        /// </summary>
        /// <param name="button">Old ribbon button which will be applied changes.</param>
        /// <param name="info">Connect feature info which will be applied changes.</param>
        public static void ApplyChanges(this Button button, ConnectFeatureInfo info)
        {
            button.ApplyOnlyDataChanges(info);

            button.ApplyOnlyImageChanges(info);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons but no images. Use <paramref name="panelName"/> for title text of the new panel.
        /// </summary>
        /// <param name="buttons">Old ribbon buttons which will be mapped with feature infos using featureKey.</param>
        /// <param name="infos">Connect feature infos which will be mapped with ribbon buttons using featureKey.</param>
        /// <param name="panelName">New name for the ribbon panel of the given buttons.</param>
        public static void ApplyOnlyDataChanges(this IEnumerable<Button> buttons, IEnumerable<ConnectFeatureInfo> infos, out string panelName)
        {
            Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping = buttons.MapButtonsToInfos(infos);

            panelName = GetPanelName(buttonToInfoMapping.Values);

            ApplyOnlyDataChanges(buttonToInfoMapping);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons but no images.
        /// </summary>
        /// <param name="buttons">Old ribbon buttons which will be mapped with feature infos using featureKey.</param>
        /// <param name="infos">Connect feature infos which will be mapped with ribbon buttons using featureKey.</param>
        public static void ApplyOnlyDataChanges(this IEnumerable<Button> buttons, IEnumerable<ConnectFeatureInfo> infos)
        {
            Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping = buttons.MapButtonsToInfos(infos);

            ApplyOnlyDataChanges(buttonToInfoMapping);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons but no images.
        /// </summary>
        /// <param name="buttonToInfoMapping">Mapping from ribbon button to Connect feature info.</param>
        public static void ApplyOnlyDataChanges(Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping)
        {
            foreach (var item in buttonToInfoMapping.Where(kvp => kvp.Value != null))
            {
                item.Key.ApplyOnlyDataChanges(item.Value);
            }
        }

        /// <summary>
        /// Applies Connect feature info over old ribbon button but no images.
        /// </summary>
        /// <param name="button">Old ribbon button which will be applied changes.</param>
        /// <param name="info">Connect feature info which will be applied changes.</param>
        public static void ApplyOnlyDataChanges(this Button button, ConnectFeatureInfo info)
        {
            //Features
            button.FeatureKey = info.Key;
            button.FeatureGroupKey = info.FeatureGroupKey;
            button.FeatureStackKey = info.FeatureStackKey;
            // FeatureKeyToButtonName throws on a null key, so every info applied here needs a key.
            button.ButtonName = FeatureKeyToButtonName(info.Key);
            // An empty name keeps the button's existing text.
            if (!string.IsNullOrEmpty(info.FeatureName))
                button.ButtonText = info.FeatureName;
            // The cloud flag acts as a gate: only when it is set does the user choice apply,
            // falling back to the default when the user has not chosen. Visibility follows the
            // same enable choices rather than a separate visibility preference.
            button.IsEnabled = (info.IsEnabled) ? (info.IsEnabledByUser ?? info.IsEnabledByDefault) : false;
            button.IsVisible = (info.IsVisible) ? (info.IsEnabledByUser ?? info.IsEnabledByDefault) : false;
            // A null from the cloud keeps the button's current setting.
            button.UseBelviLixDialogs = info.UseBelviLixDialogs ?? button.UseBelviLixDialogs;
            button.HasPlainEndpoint = info.HasPlainEndpoint;
            //Help
            if (info.HelpKey != null)
            {
                // When HelpKey is set, the key's URL is used, falling back to the default help URL
                // when GetUrl gives null.
                button.Help = new ButtonHelp() {
                    Type = ButtonHelpType.Url,
                    Path = (info.HelpKey != null ? RenriRix.ConfigManager.Endpoint.GetUrl(info.HelpKey) : null) ?? RenriRix.ConfigManager.Endpoint.GetDefaultHelpUrl()
                };
            }
            else if (button.Help == null)
            {
                button.Help = new ButtonHelp() { Type = ButtonHelpType.None, Path = "about:blank" };
            }
            //Links
            button.ConnInfo.LandingPageKey = info.Key;
            button.ConnInfo.FeatureKey = info.Key;
        }

        /// <summary>
        /// Applies Connect feature info over old ribbon button but only images.
        /// </summary>
        /// <param name="button">Old ribbon button which will be applied changes.</param>
        /// <param name="info">Connect feature info which will be applied changes.</param>
        public static void ApplyOnlyImageChanges(this Button button, ConnectFeatureInfo info)
        {
            // Each URL is loaded per button here and not scaled. The dictionary overload is the
            // one that caches and resizes.
            if (ImageUtils.TryGetImage(info.IconUrl, out Bitmap img))
            {
                button.Image = img;
                button.LargeImage = img;
            }
            if (ImageUtils.TryGetImage(info.ManufacturerLogoUrl, out Bitmap tooltipimg))
                button.ToolTipImage = tooltipimg;
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons but no data.
        /// </summary>
        /// <param name="buttons">Old ribbon buttons which will be mapped with feature infos using featureKey.</param>
        /// <param name="infos">Connect feature infos which will be mapped with ribbon buttons using featureKey.</param>
        private static void ApplyOnlyImageChanges(this IEnumerable<Button> buttons, IEnumerable<ConnectFeatureInfo> infos)
        {
            Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping = buttons.MapButtonsToInfos(infos);

            ApplyOnlyImageChanges(buttonToInfoMapping);
        }

        /// <summary>
        /// Applies Connect feature infos over old ribbon buttons but no data.
        /// </summary>
        /// <param name="buttonToInfoMapping">Mapping from ribbon button to Connect feature info.</param>
        private static void ApplyOnlyImageChanges(Dictionary<Button, ConnectFeatureInfo> buttonToInfoMapping)
        {
            
            // Placeholder infos are distinct objects, so only repeated real infos collapse here.
            // CreateImageDictionary still skips repeated URLs, so each URL is downloaded once.
            var uniqueMappings = buttonToInfoMapping.Values.Distinct();
            //Pre process images from urls
            var imageDictionary = CreateImageSizeDictionaryBase(uniqueMappings);

            foreach (var item in buttonToInfoMapping)
            {
                Button uiBtn = item.Key;
                ConnectFeatureInfo info = item.Value;

                // Null values come from mappings built without placeholders, and those buttons
                // keep their images.
                if (uiBtn != null && info != null)
                {
                    // Resize for each required size
                    if (!string.IsNullOrEmpty(info.IconUrl) && imageDictionary.ContainsKey(info.IconUrl) && imageDictionary[info.IconUrl] != null && imageDictionary[info.IconUrl].ContainsKey(RibbonImageSize.Unknown))
                    {
                        var dic = imageDictionary[info.IconUrl];
                        if (!dic.ContainsKey(RibbonImageSize.Small_16x16))
                        {
                            // Scaled copies are cached per URL, so buttons sharing an icon share
                            // the same Bitmap instances.
                            dic.Add(RibbonImageSize.Small_16x16, ImageUtils.ScaleToFit(dic[RibbonImageSize.Unknown], 16, 16));
                        }
                        uiBtn.Image = dic[RibbonImageSize.Small_16x16];
                    }
                    if (!string.IsNullOrEmpty(info.IconUrl) && imageDictionary.ContainsKey(info.IconUrl) && imageDictionary[info.IconUrl] != null && imageDictionary[info.IconUrl].ContainsKey(RibbonImageSize.Unknown))
                    {
                        var dic = imageDictionary[info.IconUrl];
                        if (!dic.ContainsKey(RibbonImageSize.Normal_32x32))
                        {
                            dic.Add(RibbonImageSize.Normal_32x32, ImageUtils.ScaleToFit(dic[RibbonImageSize.Unknown], 32, 32));
                        }
                        uiBtn.LargeImage = dic[RibbonImageSize.Normal_32x32];
                    }
                    if (!string.IsNullOrEmpty(info.ManufacturerLogoUrl) && imageDictionary.ContainsKey(info.ManufacturerLogoUrl) && imageDictionary[info.ManufacturerLogoUrl] != null && imageDictionary[info.ManufacturerLogoUrl].ContainsKey(RibbonImageSize.Unknown))
                    {
                        var dic = imageDictionary[info.ManufacturerLogoUrl];
                        if (!dic.ContainsKey(RibbonImageSize.TooltipBanner))
                        {
                            // Banners are scaled to the current tooltip width. Changing the width
                            // afterwards affects only later calls.
                            dic.Add(RibbonImageSize.TooltipBanner, ImageUtils.ScaleToFitWidth(dic[RibbonImageSize.Unknown], RibbonTooltipWidthPx));
                        }
                        uiBtn.ToolTipImage = dic[RibbonImageSize.TooltipBanner];
                    }
                }
            }
        }

        private static Dictionary<string, Dictionary<RibbonImageSize, Bitmap>> CreateImageSizeDictionaryBase(IEnumerable<ConnectFeatureInfo> infos)
        {
            Dictionary<string, Dictionary<RibbonImageSize, Bitmap>> dic = new Dictionary<string, Dictionary<RibbonImageSize, Bitmap>>();
            var imageUrlImageDictionary = CreateImageDictionary(infos);
            foreach (var kvp in imageUrlImageDictionary)
            {
                Dictionary<RibbonImageSize, Bitmap> innerDictionary = new Dictionary<RibbonImageSize, Bitmap>();
                // The original download is kept under Unknown as the source for every scaled size.
                innerDictionary.Add(RibbonImageSize.Unknown, kvp.Value);
                dic.Add(kvp.Key, innerDictionary);
            }
            return dic;
        }

        private static Dictionary<string, Bitmap> CreateImageDictionary(IEnumerable<ConnectFeatureInfo> infos)
        {
            Dictionary<string, Bitmap> result = new Dictionary<string, Bitmap>();
            foreach (var item in infos.Where(i => i != null)) // Collect unique image url's
            {
                var urls = new[] { item.ManufacturerLogoUrl, item.IconUrl }.Where(u => !string.IsNullOrEmpty(u)).ToArray();
                foreach (var url in urls)
                {
                    // A URL that fails to load is left out, so buttons using it keep their current
                    // image.
                    if (!result.ContainsKey(url) && ImageUtils.TryGetImage(url, out Bitmap img))
                        result.Add(url, img);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps Connect feature infos to ribbon buttons using featureKey as mapping factor. Each info is mapped to the first button with its key.
        /// Dictionary will contain records for all ribbon buttons.
        /// </summary>
        /// <param name="buttons">Ribbon buttons.</param>
        /// <param name="infos">Connect feature infos.</param>
        /// <param name="addMissingInfos">If value is true, buttons without a matching info get a disabled and hidden placeholder info; otherwise their value is null.</param>
        /// <returns>Dictionary where key is ribbon button and value is Connect feature info of that button.</returns>
        private static Dictionary<Button, ConnectFeatureInfo> MapButtonsToInfos(this IEnumerable<Button> buttons, IEnumerable<ConnectFeatureInfo> infos, bool addMissingInfos = true)
        {
            Dictionary<Button, ConnectFeatureInfo> result = new Dictionary<Button, ConnectFeatureInfo>();
            foreach (var item in buttons)
            {
                // Every button starts with a disabled, hidden placeholder, so buttons the cloud
                // does not list end up hidden rather than keeping their old state.
                result.Add(item, addMissingInfos ? new ConnectFeatureInfo() { Key = item.FeatureKey, IsEnabled = false, IsVisible = false, IsEnabledByDefault = false, IsEnabledByUser = false } : null);
            }
            foreach (var info in infos)
            {
                // Only the first button with a matching key receives the info. A key that matches
                // no button is dropped, and a later info with the same key overwrites an earlier
                // one.
                Button button = result.Keys.FirstOrDefault(b => b.FeatureKey == info.Key);
                if (button != null)
                    result[button] = info;
            }
            return result;
        }

        /// <summary>
        /// Converts button name to feature key by removing prefix and postfix.
        /// Example: "MCCBelviLix.Plugins.SettingsButton" becomes "BelviLix.Plugins.Settings".
        /// </summary>
        public static string ButtonNameToFeatureKey(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (!name.StartsWith(buttonNamePrefix) || !name.EndsWith(buttonNamePostfix))
                throw new ArgumentException("Is not a valid ButtonName!", "name");
            // Example: "MCCAbcButton" gives 12 - 3 - 6 = 3 characters from index 3, which is
            // "Abc". A name that is only "MCCButton" gives an empty key.
            return name.Substring(buttonNamePrefix.Length, name.Length - buttonNamePrefix.Length - buttonNamePostfix.Length);
        }

        /// <summary>
        /// Converts feature key to button name by surrounding with prefix and postfix.
        /// Example: "BelviLix.Plugins.Settings" becomes "MCCBelviLix.Plugins.SettingsButton".
        /// </summary>
        public static string FeatureKeyToButtonName(string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            return buttonNamePrefix + key + buttonNamePostfix;
        }

        /// <summary>
        /// Checks is given featureKey and buttonName target to same button.
        /// </summary>
        /// <param name="key">Feature key. For example "BelviLix.Plugins.Settings"</param>
        /// <param name="name">Button name. For example "MCCBelviLix.Plugins.SettingsButton"</param>
        /// <returns>Returns true if they target to same button.</returns>
        public static bool FeatureKeyMatchesButtonName(string key, string name)
        {
            if (key == null || name == null) return false;

            return FeatureKeyToButtonName(key) == name;
        }

        /// <summary>
        /// Fetch a title for panel based on manufacturers of the features in given group.
        /// </summary>
        /// <param name="infos">Feature infos somehow related to same group.</param>
        /// <returns>Title for the ribbon panel.</returns>
        public static string GetPanelName(IEnumerable<ConnectFeatureInfo> infos)
        {
            List<ConnectFeatureInfo> featureInfos = infos.ToList();

            // Null means no infos were given. An empty string means none of the infos had a
            // manufacturer name.
            if (featureInfos.Count() == 0)
                return null;

            // Fetch names of manufacturers of the features without doubles.
            string panelName = string.Join(", ", featureInfos.ToList().ConvertAll(fi => fi.ManufacturerName).Where(s => !string.IsNullOrEmpty(s)).Distinct());

            return panelName;
        }
    }
}
