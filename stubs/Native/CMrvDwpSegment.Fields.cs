// Stand-in for the native engine's duct segment (CMrvDwpSegment) as the add-in reads it: branch end or connection, and the id of the element it stands for.

public unsafe partial struct CMrvDwpSegment
{
    public bool m_isBranchEnd;
    public bool m_isBranchConnection;
    public long m_userData;
}
