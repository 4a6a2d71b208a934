// Stand-in for the native engine's CRoutePartSpacingArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRoutePartSpacingArray
{
    public int count;
    public void** items;
}
