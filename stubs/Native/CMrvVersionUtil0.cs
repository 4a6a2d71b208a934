// Stand-in for CMrvVersionUtil0's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class CMrvVersionUtil0
{
    internal static bool versionBINARYCOMPAT_T(CMrvVersionInfo* a, CMrvVersionInfo* b)
    {
        return a->m_major == b->m_major && a->m_minor == b->m_minor;
    }

    internal static int getYear(CMrvVersionInfo* p)
    {
        return p->majorRevision();
    }

    internal static int getVersion(CMrvVersionInfo* p)
    {
        return p->minorRevision();
    }

    internal static int getRelease(CMrvVersionInfo* p)
    {
        return p->baseRevision();
    }

    internal static void copyToInfo(CMrvVersionInfo* target, CMrvVersionInfo* source)
    {
        *target = *source;
    }
}
