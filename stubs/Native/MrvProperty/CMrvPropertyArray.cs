// Stand-in for the native engine's MrvProperty::CMrvPropertyArray (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace MrvProperty;

public unsafe partial struct CMrvPropertyArray
{
    public int count;
    public void** items;
}
