// Stand-in for the native engine's CString::StringId (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CString
{
    public enum StringId
    {
        ID_50406 = 50406,
    }
}
