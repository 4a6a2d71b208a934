// Stand-in for the native engine's global functions (GlobalFunctions): the installation's option flags; this stand-in has no installation settings, so no option is set.

public static partial class GlobalFunctions
{
    /// <summary>The option flags of the installation.</summary>
    public static uint options()
    {
        return 0u;
    }

    /// <summary>Whether the option (a flag bit) is set in the given option flags.</summary>
    public static bool isOptionEnabled(uint options, uint option)
    {
        return (options & option) != 0;
    }
}
