// Stand-in for the native engine's CMrvPowerCircuitArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvPowerCircuitArray
{
    public int count;
    public void** items;
}
