// Stand-in for the native engine's MrvBOM::CBomPropertyArray (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvBOM;

public unsafe partial struct CBomPropertyArray
{
    public int count;
    public void** items;
}
