// Stand-in for the native engine's CMrvElecConnNodeArray (the connection nodes of a product), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvElecConnNodeArray
{
    public int count;
    public CMrvElecConnNode** items;

    public CMrvElecConnNode* getAt(int index) => items[index];

    public void* destroy(uint flags)
    {
        fixed (CMrvElecConnNodeArray* self = &this)
        {
            NativeHeap.Free(items);
            items = null;
            count = 0;
            return (flags & 1) != 0 ? NativeHeap.Free(self) : self;
        }
    }
}
