// Stand-in for the native engine's CrtDeviceType (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum CrtDeviceType
{
    Shunt = 0,
    Substation = 1,
}
