/*
 * Looks up the clash plugin's localized strings by key, through one ResourceManager built on first
 * use and the culture set in Culture.
 */
using System.Globalization;
using System.Resources;

namespace BelviLix.Plugins.Clash.UI.Views;
/// <summary>
/// The clash plugin's strings, read from MCClashRes.resx.
/// </summary>
internal static class MCClashRes
{
    private static ResourceManager resourceMan;

    internal static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("BelviLix.Plugins.Clash.UI.Views.MCClashRes", typeof(MCClashRes).Assembly);

    internal static CultureInfo Culture { get; set; }

    /// <summary>
    /// A null Culture makes the lookup use the current UI culture.
    /// </summary>
    internal static string UI_ValidToleranceTextInput => ResourceManager.GetString("UI_ValidToleranceTextInput", Culture);
}
