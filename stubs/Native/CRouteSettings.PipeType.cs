// Stand-in for the native engine's CRouteSettings::PipeType (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRouteSettings
{
    public enum PipeType
    {
        PIPE = 0,
        TRUNKPIPE = 1,
        UNKNOWN = 2,
    }
}
