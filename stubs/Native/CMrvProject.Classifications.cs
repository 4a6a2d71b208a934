// Stand-in for the native engine's CMrvProject classifications: the project's classification of each kind (0 national, 2 electrical system).

public unsafe partial struct CMrvProject
{
    public CMrvClassification* classification(int kind)
    {
        fixed (CMrvProject* p = &this)
        {
            string key = "classification_" + kind;
            CMrvClassification* c = NativeHeap.GetPtr<CMrvClassification>(p, key);
            if (c == null)
            {
                c = NativeHeap.New<CMrvClassification>();
                NativeHeap.SetPtr(p, key, c);
            }
            return c;
        }
    }
}
