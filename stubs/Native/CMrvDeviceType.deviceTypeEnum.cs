// Stand-in for the native engine's CMrvDeviceType::deviceTypeEnum (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvDeviceType
{
    public enum deviceTypeEnum
    {
        DT_Electrical = 0,
    }
}
