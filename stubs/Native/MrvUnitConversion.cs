// Stand-in for MrvUnitConversion's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class MrvUnitConversion
{
    internal static double fromMillimeters(double mm)
    {
        return mm / 304.8;
    }
}
