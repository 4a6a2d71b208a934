// Stand-in for the native engine's piping connection port (CMrvPwpConnectionPort) as the add-in reads it: the Revit connector id and the segment behind it.

public unsafe partial struct CMrvPwpConnectionPort
{
    public int m_elementId;
    public CMrvPwpSegment* m_segment;
}
