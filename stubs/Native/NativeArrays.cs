// Stand-in for the native engine's object array growth: arrays laid out as CObjArray (count, items).

internal static unsafe class NativeArrays
{
    public static void Add(CObjArray* array, void* item)
    {
        void** items = (void**)NativeHeap.Alloc((ulong)((array->count + 1) * sizeof(void*)));
        for (int i = 0; i < array->count; i++) items[i] = array->items[i];
        items[array->count] = item;
        NativeHeap.Free(array->items);
        array->items = items;
        array->count++;
    }
}
