// Stand-in for the native engine's CRouteSettings::ConnectionType (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRouteSettings
{
    public enum ConnectionType
    {
        CONNECTION_PIPE_WELD_ON = 1,
        CONNECTION_REDUNDANCY_DIRECT = 2,
        CONNECTION_REDUNDANCY_LOOP = 4,
        cnNothing = 8,
        cnThreaded = 16,
    }
}
