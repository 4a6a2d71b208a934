// Stand-in for MrvMacroDLL's native engine functions (bound); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor.BelviLix;

internal static unsafe partial class MrvMacroDLL
{
    internal static bool ISVALIDVECTOR(Autodesk.Revit.DB.XYZ v)
    {
        return Welvidor.RevitAPI.Geometry.GeomUtils.hasLength(v);
    }

    internal static bool ISPARALLEL(Autodesk.Revit.DB.XYZ a, Autodesk.Revit.DB.XYZ b)
    {
        return Module1.AreParallel(a, b);
    }
}
