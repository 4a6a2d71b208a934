// Stand-in for the global Module1's native functions that no file declares (texts); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#pragma warning disable CS8500
internal unsafe partial class Module1
{
    internal static int med;

    internal static int mam;

    internal static int mmu;

    internal static int appr;

    internal static int aoca;

    internal static int LINK_ERROR;

    internal static int gos;
}
