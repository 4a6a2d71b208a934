// Stand-in for the native engine's CMrvElecConnNode (an electrical connection node of a product), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvElecConnNode
{
    public int m_systemClassification;
    public CInt32Array m_propertySourceIds;
    public CMrvSchematicSymbol m_symbol;
    public CWsz m_rfaName;

    public int systemClassification() => m_systemClassification;

    public CInt32Array* propertySourceIds()
    {
        fixed (CInt32Array* p = &m_propertySourceIds) return p;
    }

    public CMrvSchematicSymbol* symbol()
    {
        fixed (CMrvSchematicSymbol* p = &m_symbol) return p;
    }

    public char* rfaName() => m_rfaName.c_str();
}
