// Stand-in for the native engine's CMrvDeviceCoil values read directly (required power, mean water temperature, connection size); no engine here: the plain state kept per coil.

public unsafe partial struct CMrvDeviceCoil
{
    public double requiredPower
    {
        get { fixed (CMrvDeviceCoil* p = &this) return CoilNative.getRequiredPower(p); }
    }

    public double meanWaterTemp
    {
        get { fixed (CMrvDeviceCoil* p = &this) return NativeHeap.Get<double>(p, "meanWaterTemp"); }
    }

    public int connectionSize
    {
        get { fixed (CMrvDeviceCoil* p = &this) return NativeHeap.Get<int>(p, "connectionSize"); }
    }
}
