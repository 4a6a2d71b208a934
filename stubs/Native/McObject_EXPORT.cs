// Stand-in for the native engine's McObject_EXPORT (the reference-counted base of its symbol objects); no engine here: a release frees nothing.

public unsafe partial struct McObject_EXPORT
{
    public void release()
    {
    }
}
