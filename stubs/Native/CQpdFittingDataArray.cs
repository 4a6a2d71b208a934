// Stand-in for the native engine's CQpdFittingDataArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CQpdFittingDataArray
{
    public int count;
    public void** items;
}
