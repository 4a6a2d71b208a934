// Stand-in for the native engine's ES_COMMON_LT text ids, which the add-in passes to CRevString.localStr; no engine here.
// The engine's numbers are unknown: plain unique numbers, kept above the string table's six-digit QBASE keys
// so that no lookup finds another text; CRevString.localStr then gives the caller's default text.

public static class ES_COMMON_LT
{
    public const int OptionsHeader = 1006001;
}
