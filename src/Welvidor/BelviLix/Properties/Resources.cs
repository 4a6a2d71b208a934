using System.Resources;

namespace Welvidor.BelviLix.Properties
{
    /// <summary>
    /// The add-in's own resources (Welvidor.BelviLix.Properties.Resources), handed to the windows
    /// that take their texts from resources.
    /// </summary>
    internal static class Resources
    {
        internal static ResourceManager localResManager { get; } = new ResourceManager("Welvidor.BelviLix.Properties.Resources", typeof(Resources).Assembly);
    }
}
