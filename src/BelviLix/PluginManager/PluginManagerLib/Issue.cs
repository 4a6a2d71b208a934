/*
 * Options for the plugin manager's issue setting; ALL_ISSUES is the only value defined.
 */
namespace BelviLix.PluginManager.PluginManagerLib
{
    public enum Issue
    {
        ALL_ISSUES
    }
}
