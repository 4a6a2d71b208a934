// Stand-in for the native engine's ES_BATCH_LT text ids, which the add-in passes to CRevString.localStr; no engine here.
// The engine's numbers are unknown: plain unique numbers, kept above the string table's six-digit QBASE keys
// so that no lookup finds another text; CRevString.localStr then gives the caller's default text.

public static class ES_BATCH_LT
{
    public const int AskRemoveBatchProcess1 = 1006201;
    public const int BatchReferredByReactive = 1006202;
    public const int NewProcessText = 1006203;
    public const int BatchItemEDIT = 1006204;
    public const int AvailableItemsBatchMgr = 1006205;
    public const int SelectedItemsBatchMgr = 1006206;
}
