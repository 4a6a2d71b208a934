// Stand-in for MrvApplication's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class MrvApplication
{
    internal static char* GetSystemRoot()
    {
        return NativeHeap.Chars(NativeFolders.Install);
    }

    internal static char* GetAppid()
    {
        return NativeHeap.Chars(typeof(MrvApplication).Assembly.GetName().Name);
    }

    internal static char* ExcludeAppCode()
    {
        return NativeHeap.Chars(string.Empty);
    }

    internal static short VersionNumber(char* appId)
    {
        return (short)VersionNative.current()->m_major;
    }

    internal static char* GetBimAppid()
    {
        return GetAppid();
    }
}
