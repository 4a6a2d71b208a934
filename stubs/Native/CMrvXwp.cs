// Stand-in for the native engine's CMrvXwp (a part of a calculation network), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvXwp
{
    public long m_calcId;
    public long m_revitId;
}
