using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV
{
  /// <summary>
  /// Helpers of the provision tool: Revit feet to millimetres, empty solid test, install folder.
  /// </summary>
  internal static class CUtils
  {
    private const double mmPerFoot = 304.8;

    internal static double length_ft2mm(double length_ft)
    {
      return length_ft * mmPerFoot;
    }

    internal static XYZ XYZ_ft2mm(XYZ point_ft)
    {
      return new XYZ(length_ft2mm(point_ft.X), length_ft2mm(point_ft.Y), length_ft2mm(point_ft.Z));
    }

    /// <summary>
    /// True when a geometry operation gave nothing: no solid, or one without volume.
    /// </summary>
    internal static bool isNoResult(Solid solid)
    {
      return solid == null || solid.Volume <= 0.0;
    }

    /// <summary>
    /// The folder BelviLix is installed in (its Design folder holds the family templates).
    /// </summary>
    internal static unsafe string belviLixInstallFolder
    {
      get { return new string(NativeBom.getInstallDir()); }
    }
  }
}
