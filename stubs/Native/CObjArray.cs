// Stand-in for the native engine's CObjArray (the base of the engine's object arrays), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CObjArray
{
    public int count;
    public void** items;

    public int elementCount() => count;
}
