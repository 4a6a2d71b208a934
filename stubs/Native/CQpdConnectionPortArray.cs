// Stand-in for the native engine's CQpdConnectionPortArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CQpdConnectionPortArray
{
    public int count;
    public void** items;
}
