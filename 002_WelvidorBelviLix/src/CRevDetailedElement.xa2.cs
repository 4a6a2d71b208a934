using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
  public partial class CRevDetailedElement
  {
    /// <summary>
    /// The thickness (internal units) the document's dataset gives the insulation series for the
    /// part's size (partDimensionForInsulation); 0 for an empty series, a part without size or a
    /// series the dataset lacks.
    /// </summary>
    public unsafe double findInsulationThicknessFor(string insulationSeries)
    {
      DimensionData size = partDimensionForInsulation;
      if (string.IsNullOrEmpty(insulationSeries) || size == null)
        return 0.0;
      CMrvProject* project = CRevDocument.get(OwnerDocument).datasetProject();
      double thickness_mm = size.IsRound()
        ? MrvNative.insulationThickness(project, insulationSeries, true, size.Diameter, 0.0)
        : MrvNative.insulationThickness(project, insulationSeries, false, size.Width, size.Height);
      return UnitUtils.ConvertToInternalUnits(thickness_mm, UnitTypeId.Millimeters);
    }
  }
}
