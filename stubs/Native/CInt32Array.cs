// Stand-in for the native engine's CInt32Array (array of 32-bit numbers), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CInt32Array
{
    public int length;
    public int* items;

    public int count() => length;

    public int getAt(int index) => items[index];
}
