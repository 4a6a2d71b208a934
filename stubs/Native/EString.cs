// Stand-in for the native engine's EString text ids, which the add-in's C++/CLI code passes to CRevString.localStr; no engine here.
// The engine's numbers are unknown: plain unique numbers, kept above the string table's six-digit QBASE keys
// so that no lookup finds another text; CRevString.localStr then gives the caller's default text.

public static class EString
{
    public const int kNegativeValuesNotAllowed = 1001001;
    public const int kEmptyValuesNotAllowed = 1001002;
    public const int kMinValueLargeerThanMaxValue = 1001003;
    public const int kInvalidFormat = 1001004;
    public const int kValueBiggerPreviousPointValue = 1001005;
}
