// Stand-in for the native engine's duct branch (CMrvDwp) as the add-in reads it: its segments; no engine here, so a branch has none until one is given.

public unsafe partial struct CMrvDwp
{
    public int m_segmentCount;
    public CMrvDwpSegment** m_segments;
}
