// Stand-in for the native engine's CMrvAdditionalPropArray: its items are CMrvAdditionalProp, kept on the native heap.

public unsafe partial struct CMrvAdditionalPropArray
{
    public CMrvAdditionalProp* GetAt(int index) => (CMrvAdditionalProp*)items[index];

    public void Add(CMrvAdditionalProp* prop)
    {
        void** grown = (void**)NativeHeap.Alloc((ulong)((count + 1) * sizeof(void*)));
        for (int i = 0; i < count; i++)
            grown[i] = items[i];
        grown[count] = prop;
        if (items != null)
            NativeHeap.Free(items);
        items = grown;
        count++;
    }

    public void RemoveAt(int index)
    {
        NativeHeap.Free(items[index]);
        for (int i = index; i < count - 1; i++)
            items[i] = items[i + 1];
        count--;
    }
}
