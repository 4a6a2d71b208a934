// Stand-in for the native engine's CMrvClassification items: one native item object for each entry (guid) asked for.

public unsafe partial struct CMrvClassification
{
    public CMrvClassificationItem* item(string guid)
    {
        fixed (CMrvClassification* p = &this)
        {
            string key = "item_" + guid;
            CMrvClassificationItem* i = NativeHeap.GetPtr<CMrvClassificationItem>(p, key);
            if (i == null)
            {
                i = NativeHeap.New<CMrvClassificationItem>();
                NativeHeap.SetPtr(p, key, i);
            }
            return i;
        }
    }
}
