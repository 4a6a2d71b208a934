// Stand-in for the native engine's piping segment (CMrvPwpSegment) as the add-in reads it: branch end or connection, and the id of the element it stands for.

public unsafe partial struct CMrvPwpSegment
{
    public bool m_isBranchEnd;
    public bool m_isBranchConnection;
    public long m_userData;
}
