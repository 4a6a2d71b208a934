// Stand-in for NativeBom's report engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class NativeBom
{
    internal static int getSize(CObjArray* p)
    {
        return p->count;
    }

    internal static MrvBOM.CBomProperty* getProperty(MrvBOM.CBomPropertyArray* p, int a1)
    {
        return (MrvBOM.CBomProperty*)((CObjArray*)p)->items[a1];
    }

    internal static char* getBuffer(CWsz* p)
    {
        return NativeMethods.wszChars(p);
    }

    internal static CWsz* getName(MrvBOM.CBomProperty* p)
    {
        return NativeHeap.GetPtr<CWsz>(p, "getName");
    }

    internal static CWsz* getDisplayName(MrvBOM.CBomProperty* p)
    {
        return NativeHeap.GetPtr<CWsz>(p, "getDisplayName");
    }

    internal static int getColumnFormat(MrvBOM.CBomProperty* p)
    {
        return NativeHeap.Get<int>(p, "getColumnFormat");
    }

    internal static MrvBOM.CReportValue* getValue(MrvBOM.CReportValueArray* p, int a1)
    {
        return (MrvBOM.CReportValue*)((CObjArray*)p)->items[a1];
    }

    internal static CWsz* getValueText(MrvBOM.CReportValue* p)
    {
        return NativeHeap.GetPtr<CWsz>(p, "text");
    }

    internal static char* getInstallDir()
    {
        return NativeHeap.Chars(NativeFolders.Install);
    }
}
