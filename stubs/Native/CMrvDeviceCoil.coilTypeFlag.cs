// Stand-in for the native engine's CMrvDeviceCoil::coilTypeFlag (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvDeviceCoil
{
    public enum coilTypeFlag
    {
        COIL_COOLING = 1,
        COIL_HEATING = 2,
        COIL_BOTH = COIL_COOLING | COIL_HEATING,
    }
}
