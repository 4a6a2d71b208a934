// Stand-in for the global Module1's native functions that no file declares (texts); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal const int med = 0;

    internal const int mam = 0;

    internal const int mmu = 0;

    internal const int appr = 0;

    internal const int aoca = 0;

    internal const int LINK_ERROR = 0;

    internal const int gos = 0;
}
