// Stand-in for the native engine's CMrvXwp (the common head of a calculation network part), which the add-in's C++/CLI code reaches.

public unsafe partial struct CMrvXwp
{
    public long m_calcId;
    public long m_revitId;
    public CMrvXwp* m_next;
    public uint m_flags;
}
