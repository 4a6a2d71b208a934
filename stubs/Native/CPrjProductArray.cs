// Stand-in for the native engine's CPrjProductArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CPrjProductArray
{
    public int count;
    public void** items;
}
