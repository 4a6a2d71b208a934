// Stand-in for the native engine's CAttachedProduct (a product attached to a piece of equipment), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CAttachedProduct
{
    /// <summary>Frees an attached product the engine made (the flag asks for the memory too).</summary>
    public static void @delete(CAttachedProduct* p, uint flags)
    {
        if (p != null && flags != 0)
            NativeHeap.Free(p);
    }
}
