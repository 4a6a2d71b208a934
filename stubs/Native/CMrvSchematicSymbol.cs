// Stand-in for the native engine's CMrvSchematicSymbol (a schematic symbol and the parameter it shows), which the add-in's C++/CLI code reaches.

public unsafe partial struct CMrvSchematicSymbol
{
    public CWsz m_value;
    public MrvProperty.CProperty m_parameter;

    public CWsz* value()
    {
        fixed (CWsz* p = &m_value) return p;
    }

    public MrvProperty.CProperty* parameter()
    {
        fixed (MrvProperty.CProperty* p = &m_parameter) return p;
    }
}
