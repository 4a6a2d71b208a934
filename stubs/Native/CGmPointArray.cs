// Stand-in for the native engine's CGmPointArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CGmPointArray
{
    public int count;
    public void** items;
}
