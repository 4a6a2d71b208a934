// Stand-in for the native engine's MrvObjectStatus::CObjectStatus (one object status: code and description), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvObjectStatus;

public unsafe partial struct CObjectStatus
{
    public CWsz code;
    public CWsz description;
}
