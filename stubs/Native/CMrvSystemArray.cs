// Stand-in for the native engine's CMrvSystemArray (the systems of a device or project), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSystemArray
{
    public int count;
    public CMrvSystem** items;

    public int GetSize() => count;

    public CMrvSystem* GetAt(int index) => index >= 0 && index < count ? items[index] : null;

    /// The system at index when it is of the given type, else the first of that type, or null.
    public CMrvSystem* findSystem(int index, int type)
    {
        if (index >= 0 && index < count && items[index]->getType() == type) return items[index];
        for (int i = 0; i < count; i++)
            if (items[i]->getType() == type) return items[i];
        return null;
    }

    public void Dispose()
    {
        NativeHeap.Free(items);
        items = null;
        count = 0;
    }
}
