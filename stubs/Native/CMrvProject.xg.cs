// Stand-in for the native engine's dataset project classifications: the project's active classification of each kind, kept per project.

public unsafe partial struct CMrvProject
{
    /// <summary>The active classification of the kind (0 national, 1 system, 2 electrical system); its XML is empty until one is defined.</summary>
    public CMrvClassification* activeClassification(int classificationType)
    {
        fixed (CMrvProject* p = &this)
        {
            string key = "activeClassification" + classificationType;
            CMrvClassification* classification = NativeHeap.GetPtr<CMrvClassification>(p, key);
            if (classification == null)
            {
                classification = NativeHeap.New<CMrvClassification>();
                NativeHeap.SetPtr(p, key, classification);
            }
            return classification;
        }
    }
}
