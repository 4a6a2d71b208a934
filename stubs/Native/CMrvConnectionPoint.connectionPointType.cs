// Stand-in for the native engine's CMrvConnectionPoint::connectionPointType (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvConnectionPoint
{
    public enum connectionPointType
    {
        EXHAUST = 0,
        EXTRACT = 1,
        OTHER_CONNECTOR = 2,
        OUTDOOR_SUPPLY = 3,
        SUPPLY = 4,
    }
}
