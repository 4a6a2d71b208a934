// Stand-in for the native engine's MrvProperty::CProperty (a named product property), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvProperty;

public unsafe partial struct CProperty
{
    public CWsz m_name;
    public CWsz m_guid;

    public CWsz* name()
    {
        fixed (CWsz* p = &m_name) return p;
    }

    public CWsz* guid()
    {
        fixed (CWsz* p = &m_guid) return p;
    }
}
