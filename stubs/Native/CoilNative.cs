// Stand-in for CoilNative's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class CoilNative
{
    internal static void setRequiredPower(CMrvDeviceCoil* p, double value)
    {
        NativeHeap.Set(p, "requiredPower", value);
    }

    internal static void setPressureDrop(CMrvDeviceCoil* p, double value)
    {
        NativeHeap.Set(p, "pressureDrop", value);
    }

    internal static void setFlow(CMrvDeviceCoil* p, double value)
    {
        p->m_nominalFlow = value;
    }

    internal static void setSupplySystemTypeId(CMrvDeviceCoil* p, long id)
    {
        NativeHeap.Set(p, "supplySystemTypeId", id);
    }

    internal static void setReturnSystemTypeId(CMrvDeviceCoil* p, long id)
    {
        NativeHeap.Set(p, "returnSystemTypeId", id);
    }

    internal static double getRequiredPower(CMrvDeviceCoil* p)
    {
        return NativeHeap.Get<double>(p, "requiredPower");
    }

    internal static double getPressureDrop(CMrvDeviceCoil* p)
    {
        return NativeHeap.Get<double>(p, "pressureDrop");
    }

    internal static long getSupplySystemTypeId(CMrvDeviceCoil* p)
    {
        return NativeHeap.Get<long>(p, "supplySystemTypeId", -1);
    }

    internal static long getReturnSystemTypeId(CMrvDeviceCoil* p)
    {
        return NativeHeap.Get<long>(p, "returnSystemTypeId", -1);
    }
}
