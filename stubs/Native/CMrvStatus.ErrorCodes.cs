// Stand-in for the native engine's CMrvStatus::ErrorCodes (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvStatus
{
    public enum ErrorCodes
    {
        TRACE_MSG_NO_FILEPERMISSION = 0,
    }
}
