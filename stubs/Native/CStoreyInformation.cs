// Stand-in for the native engine's CStoreyInformation (an IFC storey an element belongs to), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CStoreyInformation
{
    public CWsz m_storeyId;

    public static char* getStoreyId(CStoreyInformation* storey) => storey->m_storeyId.c_str();
}
