// Stand-in for NativeMethods's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class NativeMethods
{
    internal static void* deleteInsuSeriesArray(CQpdInsuSeriesArray* p, int a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void* deleteObjectStatusArray(MrvObjectStatus.CObjectStatusArray* p, int a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void deleteSized(CQpdSize* p, ulong a1)
    {
        NativeHeap.Free(p);
    }

    internal static void* destroyProductPageData(CMrvProductPageData* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void* destroySymbolModel(CMcSymbolModel* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void* destroyGmModel(CGmModel* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static char* wszChars(CWsz* p)
    {
        return p->c_str();
    }

    internal static bool select2dSymbolDialog(CMrvProject* project, HWND__* owner, CMcSymbolModel* symbol, int group, bool showSelectNone, int flags, bool saveToDataset)
    {
        return false;
    }

    internal static void deleteDuctSizingOptions(CMrvDuctSizingOptions* p)
    {
        NativeHeap.Free(p);
    }

    internal static bool runSizingCalculation(CMrvDwpNetwork* p, HWND__* window, bool a2, bool a3, bool a4, bool a5)
    {
        return p->xnet.calculate((IntPtr)window);
    }

    internal static bool isNetworkCancellable(CMrvDwpNetwork* p)
    {
        return NativeHeap.Get<bool>(p, "isNetworkCancellable");
    }

    internal static void SetNetworkCancellable(CMrvDwpNetwork* p, HWND__* a1)
    {
    }

    internal static void deleteDuctBalancingOptions(CMrvDuctBalancingOptions* p)
    {
        NativeHeap.Free(p);
    }

    internal static void deletePressureDropOptions(CMrvPressureDropOptions* p)
    {
        NativeHeap.Free(p);
    }
}
