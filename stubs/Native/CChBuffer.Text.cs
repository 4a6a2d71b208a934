// Stand-in for the native engine's CChBuffer (character buffer): the text it holds, kept per buffer.

public unsafe partial struct CChBuffer
{
    /// <summary>Replaces the buffer's text; a null buffer gets a new one, which is returned.</summary>
    public static CChBuffer* write(CChBuffer* buffer, string text)
    {
        if (buffer == null) buffer = NativeHeap.New<CChBuffer>();
        NativeHeap.Set(buffer, "text", text ?? string.Empty);
        return buffer;
    }

    /// <summary>The buffer's text, empty when nothing was written.</summary>
    public static string read(CChBuffer* buffer)
    {
        return buffer == null ? string.Empty : NativeHeap.Get(buffer, "text", string.Empty);
    }
}
