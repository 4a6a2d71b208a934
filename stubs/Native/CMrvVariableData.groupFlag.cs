// Stand-in for the native engine's CMrvVariableData::groupFlag (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvVariableData
{
    public enum groupFlag
    {
        CableRouteGroup = 0,
        DGF_INSTALLATION_CODE_PCI_CISFB = 1,
        DuctDeviceGroup = 2,
        DuctGroup = 3,
        ElectricalDeviceGroup = 4,
        Identity = 5,
        PipeDeviceGroup = 6,
        PipeGroup = 7,
        WireGroup = 8,
        groupId = 9,
        GROUP_PRODUCT_INFORMATION = 10,
    }
}
