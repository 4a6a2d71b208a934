// Stand-in for the native engine's CMrvClassification text form: the classification tree as its XML, kept per object.

public unsafe partial struct CMrvClassification
{
    public string xml()
    {
        fixed (CMrvClassification* p = &this) return NativeHeap.Get<string>(p, "xml", string.Empty);
    }

    public void setXml(string value)
    {
        fixed (CMrvClassification* p = &this) NativeHeap.Set(p, "xml", value);
    }
}
