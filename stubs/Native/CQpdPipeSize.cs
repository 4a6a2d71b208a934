// Stand-in for the native engine's CQpdPipeSize (a nominal pipe size), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CQpdPipeSize
{
    public float m_nominal;

    public float get_dimensionNominal() => m_nominal;
}
