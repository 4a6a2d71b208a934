// Stand-in for NativeInterop's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class NativeInterop
{
    internal static float floatArrayAt(float* array, int index)
    {
        return array[index];
    }

    internal static int systemType(CMrvSystem* p)
    {
        return p->getType();
    }

    internal static char* systemName(CMrvSystem* p)
    {
        return p->name.c_str();
    }

    internal static char* systemTypeName(CMrvSystem* p)
    {
        return p->m_typeName.c_str();
    }

    internal static void* deleteProjectQb(CMrvProjectQb* p, uint flags)
    {
        return NativeHeap.Free(p);
    }

    internal static char* symbolId(CMcSymbolModel* p)
    {
        return NativeHeap.Chars(NativeHeap.Get<string>(p, "id", string.Empty));
    }
}
