// Stand-in for the native engine's CWszArray (array of wide strings), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CWszArray
{
    public int count;
    public CWsz** items;
}
