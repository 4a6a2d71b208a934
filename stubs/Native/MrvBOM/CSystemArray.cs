// Stand-in for the native engine's MrvBOM::CSystemArray (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvBOM;

public unsafe partial struct CSystemArray
{
    public int count;
    public void** items;
}
