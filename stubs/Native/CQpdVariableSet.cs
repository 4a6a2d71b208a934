// Stand-in for the native engine's CQpdVariableSet (a set of codes with their texts), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CQpdVariableSet
{
    public int count;
    public CWsz* codes;
    public CWsz* texts;

    public int GetSize<T>() => count;

    public T GetAt<T>(int index) => (T)(object)codes[index].ToString();

    public T2 GetAt<T1, T2>(int index) => (T2)(object)texts[index].ToString();

    public void Dispose()
    {
        NativeHeap.Free(codes);
        NativeHeap.Free(texts);
        codes = null;
        texts = null;
        count = 0;
    }
}
