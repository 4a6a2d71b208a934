// Stand-in for the native engine's CMrvClassificationItem: its property array.

public unsafe partial struct CMrvClassificationItem
{
    public MrvBOM.CBomPropertyArray* properties()
    {
        fixed (CMrvClassificationItem* p = &this)
        {
            MrvBOM.CBomPropertyArray* a = NativeHeap.GetPtr<MrvBOM.CBomPropertyArray>(p, "properties");
            if (a == null)
            {
                a = NativeHeap.New<MrvBOM.CBomPropertyArray>();
                NativeHeap.SetPtr(p, "properties", a);
            }
            return a;
        }
    }
}
