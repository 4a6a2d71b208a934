// Stand-in for NativeModule's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class NativeModule
{
    internal static void* deleteVersionInfo(CMrvVersionInfo* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void* delete(CQpdDuctSize* p, int a1)
    {
        return NativeHeap.Free(p);
    }

    internal static CMrvSystem.systemGroupId systemGroup(CMrvSystem* p)
    {
        return p->m_group;
    }

    internal static CMrvSystem* connectedSystem(CMrvDeviceInstallationInfo* p, int index)
    {
        return p->system(index);
    }

    internal static CMrvDeviceInstallationInfo* systems(CMrvDeviceInstallationInfo* p)
    {
        return p;
    }

    internal static CMrvSystem* firstSystem(CMrvDeviceInstallationInfo* p)
    {
        return p->m_system0;
    }

    internal static double ductOffset(CMrvDeviceInstallationInfo* p)
    {
        return p->m_ductOffset;
    }

    internal static CMrvDeviceInstallationInfo* position(CMrvDeviceInstallationInfo* p)
    {
        return p;
    }

    internal static bool endOfDuct(CMrvDeviceInstallationInfo* p)
    {
        return p->m_endOfDuct;
    }

    internal static char* systemSuffix(CMrvSystem* p)
    {
        return (char*)NativeHeap.Get<IntPtr>(p, "systemSuffix");
    }

    internal static bool hasPlug(CQpd.partClassId partClass)
    {
        return partClass == CQpd.partClassId.DuctPlug || partClass == CQpd.partClassId.pcDuctPlug;
    }

    internal static double deviceOffset(CMrvDeviceInstallationInfo* p)
    {
        return p->m_offset.mm;
    }

    internal static CMrvSystem* elecSystem(CMrvDeviceInstallationInfo* p)
    {
        return p->m_elecSystem;
    }

    internal static char* getDataPath()
    {
        return NativeHeap.Chars(NativeFolders.Data);
    }

    internal static int getPartClassGroup(CQpd.partClassId partClass)
    {
        return (int)partClass / 100;
    }

    internal static void initWindowHandle(HWND__* p)
    {
    }

    private static CUnitManager* theUnitManager;

    internal static CUnitManager* unitManager()
    {
        if (theUnitManager == null) theUnitManager = NativeHeap.New<CUnitManager>();
        return theUnitManager;
    }
}
