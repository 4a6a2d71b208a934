// Stand-in for the native engine's CExchList list helpers over connection-host arrays (count, items).

internal static unsafe class CExchList
{
    public static int ClistSizeCb(CConnectionHostArray* list) => ((CObjArray*)list)->count;

    public static CConnectionHost* ClistGetAtCb(CConnectionHostArray* list, int index) => (CConnectionHost*)((CObjArray*)list)->items[index];
}
