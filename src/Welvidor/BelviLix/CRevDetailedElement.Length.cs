using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevDetailedElement
  {
    /// <summary>
    /// Length of the part in mm: the greatest distance between two of its connectors (end to end
    /// for a reducer or a flange); 0 with fewer than two connectors.
    /// </summary>
    public double length_mm
    {
      get
      {
        CRevConnectorSet conns = this.connectors;
        double len = 0.0;
        if (conns != null)
        {
          for (int i = 0; i < conns.size; i++)
            for (int j = i + 1; j < conns.size; j++)
              len = System.Math.Max(len, conns[i].Origin.DistanceTo(conns[j].Origin));
        }
        return UnitUtils.ConvertFromInternalUnits(len, UnitTypeId.Millimeters);
      }
    }
  }
}
