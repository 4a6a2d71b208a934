// Stand-in for the native engine's CRoomDeviceArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRoomDeviceArray
{
    public int count;
    public void** items;
}
