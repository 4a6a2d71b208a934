// Stand-in for the native engine's CInt16Array (array of 16-bit numbers), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CInt16Array
{
    public int count;
    public short* items;

    public int size() => count;

    public short get(int index) => items[index];
}
