// Stand-in for the native engine's CMrvDeviceCoil (a heating or cooling coil of a device), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvDeviceCoil
{
    public coilTypeFlag m_typeFlag;
    public double m_minimumInflowTemp;
    public double m_nominalCapacity;
    public double m_nominalFlow;
    public double m_nominalPressureDrop;

    public coilTypeFlag typeFlag() => m_typeFlag;

    public double minimumInflowTemp() => m_minimumInflowTemp;

    public double nominalCapacity() => m_nominalCapacity;

    public double nominalFlow() => m_nominalFlow;

    public double nominalPressureDrop() => m_nominalPressureDrop;
}
