// Stand-in for the native engine's MrvObjectStatus::CObjectStatusArray (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvObjectStatus;

public unsafe partial struct CObjectStatusArray
{
    public int count;
    public void** items;
}
