// Stand-in for the native engine's CMrvVariableData (an array the engine fills), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvVariableData
{
    public int count;
    public void** items;

    public void Dispose()
    {
        NativeHeap.Free(items);
        items = null;
        count = 0;
    }
}
