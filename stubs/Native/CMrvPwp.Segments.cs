// Stand-in for the native engine's piping branch (CMrvPwp) as the add-in reads it: its segments and their connection ports, one each; no engine here.

public unsafe partial struct CMrvPwp
{
    public int m_segmentCount;
    public CMrvPwpSegment** m_segments;
    public CMrvPwpConnectionPort** m_ports;
}
