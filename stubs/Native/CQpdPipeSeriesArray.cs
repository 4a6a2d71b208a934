// Stand-in for the native engine's CQpdPipeSeriesArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CQpdPipeSeriesArray
{
    public int count;
    public void** items;
}
