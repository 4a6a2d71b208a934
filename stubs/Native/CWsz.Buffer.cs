// Stand-in for the native engine's CWsz character buffer: the first character and the room after it.

public unsafe partial struct CWsz
{
    public struct Buffer
    {
        public const int Capacity = 260;

        public char val;
        public fixed char rest[Capacity - 1];
    }
}
