// Stand-in for the native engine's installation method tables (cable sizing): the allowed range of an installation parameter (number of trays, touching circuits) for a wire type and installation code; no engine here: the range is what the engine keeps, none by default.

internal static unsafe partial class NativeMethods
{
    internal static bool installationParamRange(string wireType, string installationCode, string paramName, out int min, out int max)
    {
        string key = "installationRange:" + (wireType ?? string.Empty) + ":" + (installationCode ?? string.Empty) + ":" + paramName + ":";
        min = NativeHeap.Get<int>(null, key + "min");
        max = NativeHeap.Get<int>(null, key + "max", -1);
        return max >= 0;
    }
}
