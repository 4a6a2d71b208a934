// Stand-in for VersionNative's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class VersionNative
{
    internal static char* toWide(string s)
    {
        return NativeHeap.Chars(s);
    }

    internal static string versionString(CMrvVersionInfo* p)
    {
        return p->m_major + "." + p->m_minor + "." + p->m_base + "." + p->m_sub;
    }

    private static CMrvVersionInfo* theCurrent;

    internal static CMrvVersionInfo* current()
    {
        if (theCurrent == null)
        {
            theCurrent = NativeHeap.New<CMrvVersionInfo>();
            var v = typeof(VersionNative).Assembly.GetName().Version;
            theCurrent->m_major = v.Major;
            theCurrent->m_minor = v.Minor;
            theCurrent->m_base = v.Build < 0 ? 0 : v.Build;
            theCurrent->m_sub = v.Revision < 0 ? 0 : v.Revision;
        }
        return theCurrent;
    }

    internal static int isPreRelease(CMrvVersionInfo* p)
    {
        return 0;
    }

    internal static int isInternalBuild(CMrvVersionInfo* p)
    {
        return 0;
    }

    internal static char* registryVersionKey()
    {
        CMrvVersionInfo* v = current();
        return NativeHeap.Chars(v->m_major + "." + v->m_minor);
    }
}
