// Stand-in for the native engine's unit helpers (ModuleUnits) that the running index reaches: a point in feet to millimetres.
using Autodesk.Revit.DB;

internal static partial class ModuleUnits
{
    internal static XYZ CSH(XYZ point_ft)
    {
        return Welvidor.RevitCommonUtils.UnitExtensions.asMM(point_ft);
    }
}
