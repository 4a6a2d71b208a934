// Stand-in for the native engine's CRouteArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRouteArray
{
    public int count;
    public void** items;
}
