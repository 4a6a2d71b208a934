// Stand-in for the native engine's CRoutingNotificationArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRoutingNotificationArray
{
    public int count;
    public void** items;
}
