// Stand-in for the native engine's CConnectionHost::hostTypeKinds (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CConnectionHost
{
    public enum hostTypeKinds
    {
        htPipe = 0,
    }
}
