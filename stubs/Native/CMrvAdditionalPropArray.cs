// Stand-in for the native engine's CMrvAdditionalPropArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvAdditionalPropArray
{
    public int count;
    public void** items;
}
