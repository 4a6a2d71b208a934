using Autodesk.Revit.DB;
using Welvidor.BelviLix.BCF;

namespace Welvidor.BelviLix
{
  public partial class CRevClashDetection
  {
    /// <summary>Height (m) the default clash viewpoint shows around the clash.</summary>
    private const double DefaultViewHeight_m = 2.0;

    /// <summary>
    /// An orthogonal camera looking at the clash position the way Revit's default 3D view looks
    /// (from above the south-east corner), relative to the project location and in meters, as
    /// the BCF manager writes its cameras.
    /// </summary>
    protected CBcfvOrthogonalCamera getDefaultCameraSettings(XYZ position)
    {
      if (position == null)
        return null;
      Transform transform = m_document.ActiveProjectLocation.GetTransform();
      XYZ center = transform.Inverse.OfPoint(position);
      CBcfvOrthogonalCamera camera = new CBcfvOrthogonalCamera();
      camera.direction = transform.Inverse.OfVector(new XYZ(-1, 1, -1).Normalize());
      camera.upVector = transform.Inverse.OfVector(new XYZ(-1, 1, 2).Normalize());
      camera.viewpoint = new XYZ(
        UnitUtils.ConvertFromInternalUnits(center.X, UnitTypeId.Meters),
        UnitUtils.ConvertFromInternalUnits(center.Y, UnitTypeId.Meters),
        UnitUtils.ConvertFromInternalUnits(center.Z, UnitTypeId.Meters));
      camera.viewToWorldScale = DefaultViewHeight_m;
      return camera;
    }
  }
}
