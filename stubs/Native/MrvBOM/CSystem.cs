// Stand-in for the native engine's MrvBOM::CSystem (a system row of a bill of materials), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvBOM;

public unsafe partial struct CSystem
{
    public CWsz m_id;
    public CWsz m_name;
    public CWsz m_code;
    public int m_type;
    public bool m_undefined;

    public char* get_id() => m_id.c_str();

    public char* get_name() => m_name.c_str();

    public char* get_code() => m_code.c_str();

    public int get_type() => m_type;

    public bool get_resourceSystemIsUndefined() => m_undefined;
}
