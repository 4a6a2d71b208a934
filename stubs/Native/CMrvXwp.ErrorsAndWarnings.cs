// Stand-in for the native engine's per-part results of a calculation (CMrvXwp): the ids of the errors and warnings found for the part; no engine here, so they stay empty.

public unsafe partial struct CMrvXwp
{
    public CInt16Array m_errors;
    public CInt16Array m_warnings;
}
