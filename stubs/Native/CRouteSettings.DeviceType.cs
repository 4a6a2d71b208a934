// Stand-in for the native engine's CRouteSettings::DeviceType (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CRouteSettings
{
    public enum DeviceType
    {
        OTHER = 0,
        RADIATOR = 1,
    }
}
