using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevWire
  {
    /// <summary>
    /// True when the wire feeds its circuit: it is a supply wire or one forced to be one.
    /// </summary>
    public bool isActingAsSupplyWire()
    {
      ElementId unionElemId = null;
      ElementId circuitElemId = null;
      return isSupplyWire(ref unionElemId, ref circuitElemId) || isForcedSupplyWire(ref unionElemId, ref circuitElemId);
    }
  }
}
