// Stand-in for the native engine's CMrvDesignAreaArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvDesignAreaArray
{
    public int count;
    public void** items;
}
