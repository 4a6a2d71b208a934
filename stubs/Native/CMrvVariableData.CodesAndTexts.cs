// Stand-in for the native engine's CMrvVariableData: read as a set of codes with their texts (as CQpdVariableSet).

public unsafe partial struct CMrvVariableData
{
    public CWsz* codes;
    public CWsz* texts;

    public int GetSize<T>() => codes == null ? 0 : count;

    public T GetAt<T>(int index) => (T)(object)codes[index].ToString();

    public T2 GetAt<T1, T2>(int index) => (T2)(object)texts[index].ToString();
}
