// Stand-in for the native engine's MrvBOM::CBomProperty (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvBOM;

public unsafe partial struct CBomProperty
{
    /// <summary>The property's value (for a classification entry's property, its value text).</summary>
    public CWsz m_value;

    public char* get_value() => m_value.c_str();
}
