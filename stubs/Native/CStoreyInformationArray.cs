// Stand-in for the native engine's CStoreyInformationArray (the storeys in use), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CStoreyInformationArray
{
    public int count;
    public int capacity;
    public CStoreyInformation** items;

    /// The entry with the same storey id, or null.
    public static CStoreyInformation* find(CStoreyInformationArray* array, CStoreyInformation* storey)
    {
        string id = storey->m_storeyId.ToString();
        for (int i = 0; i < array->count; i++)
            if (array->items[i]->m_storeyId.ToString() == id) return array->items[i];
        return null;
    }

    public static void push_back(CStoreyInformationArray* array, CStoreyInformation* storey)
    {
        if (array->count == array->capacity)
        {
            int capacity = System.Math.Max(4, array->capacity * 2);
            var items = (CStoreyInformation**)NativeHeap.Alloc((ulong)(capacity * sizeof(void*)));
            for (int i = 0; i < array->count; i++) items[i] = array->items[i];
            NativeHeap.Free(array->items);
            array->items = items;
            array->capacity = capacity;
        }
        CStoreyInformation* copy = NativeHeap.New<CStoreyInformation>();
        *copy = *storey;
        array->items[array->count++] = copy;
    }
}
