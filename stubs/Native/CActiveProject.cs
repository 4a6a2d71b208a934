// Stand-in for CActiveProject's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class CActiveProject
{
    internal static bool InitUi(CMrvProject* project, void* window, int discipline)
    {
        NativeHeap.Set(project, "uiDiscipline", discipline);
        return true;
    }

    internal static void CleanUpUi(CMrvProject* project, void* window, int discipline)
    {
        NativeHeap.Set(project, "uiDiscipline", 0);
    }

    internal static void* Release(CMrvProject* project, int flags)
    {
        return project == theActive ? project : NativeHeap.Free(project);
    }

    internal static char* GetBatchPath(CMrvProject* project)
    {
        return NativeHeap.Chars(System.IO.Path.Combine(NativeFolders.Data, "Configurations"));
    }

    internal static CMrvProject* GetConfiguration(CMrvProject* project)
    {
        return project;
    }

    private static CMrvProject* theActive;

    internal static CMrvProject* GetActive()
    {
        if (theActive == null) theActive = NativeHeap.New<CMrvProject>();
        return theActive;
    }
}
