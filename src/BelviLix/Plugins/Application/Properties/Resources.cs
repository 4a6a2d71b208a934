/*
 * Exposes the application's localized strings through one ResourceManager, whose base name must
 * match the embedded resource; each getter looks up the key equal to its property name.
 */
using System.Resources;

namespace BelviLix.Plugins.Application.Properties
{
    /// <summary>The strings of Resources.resx.</summary>
    public static class Resources
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("BelviLix.Plugins.Application.Properties.Resources", typeof(Resources).Assembly);

        public static string InsertProductsViewTitleText => ResourceManager.GetString(nameof(InsertProductsViewTitleText));

        public static string InsertText => ResourceManager.GetString(nameof(InsertText));
    }
}
