// Stand-in for the native engine's CWsz (wide string), which the add-in's C++/CLI code reaches; the text is kept in the struct.

public unsafe partial struct CWsz
{
    public Buffer @string;

    public char* c_str()
    {
        fixed (char* c = &@string.val) return c;
    }

    public void assign(string text)
    {
        text ??= string.Empty;
        fixed (char* c = &@string.val)
        {
            int n = System.Math.Min(text.Length, Buffer.Capacity - 1);
            for (int i = 0; i < n; i++) c[i] = text[i];
            c[n] = '\0';
        }
    }

    public override string ToString()
    {
        fixed (char* c = &@string.val) return new string(c);
    }

    public static CWsz* Create(string text)
    {
        CWsz* p = NativeHeap.New<CWsz>();
        p->assign(text);
        return p;
    }
}
