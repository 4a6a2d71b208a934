// Stand-in for the native engine's CMrvDwpConnectionPortArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvDwpConnectionPortArray
{
    public int count;
    public void** items;
}
