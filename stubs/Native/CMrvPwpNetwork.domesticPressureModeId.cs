// Stand-in for the native engine's CMrvPwpNetwork::domesticPressureModeId (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvPwpNetwork
{
    public enum domesticPressureModeId
    {
        EPMI_NOCALC = 0,
        EPMI_PRESSUREATOUTLET = 1,
        EPMI_TOTALPRESSURE = 2,
    }
}
