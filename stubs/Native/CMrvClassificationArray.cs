// Stand-in for the native engine's CMrvClassificationArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvClassificationArray
{
    public int count;
    public void** items;
}
