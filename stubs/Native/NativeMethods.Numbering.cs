// Stand-in for the native engine's electrical circuit numbering rules (from the dataset); no engine here: a rule is what the engine keeps under its name, none by default.
using System;

internal static unsafe partial class NativeMethods
{
    /// <summary>
    /// The prefixes, suffixes and running number mode (0 = no running number) of the named
    /// numbering rule; false for an unknown rule.
    /// </summary>
    internal static bool circuitNumberingRule(string ruleName, out string[] prefixes, out string[] suffixes, out int runningNumberMode)
    {
        string key = "numberingRule:" + (ruleName ?? string.Empty) + ":";
        prefixes = NativeHeap.Get<string[]>(null, key + "prefixes");
        suffixes = NativeHeap.Get<string[]>(null, key + "suffixes");
        runningNumberMode = NativeHeap.Get<int>(null, key + "runningNumberMode");
        if (prefixes == null && suffixes == null)
            return false;
        prefixes = prefixes ?? Array.Empty<string>();
        suffixes = suffixes ?? Array.Empty<string>();
        return true;
    }
}
