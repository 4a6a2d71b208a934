using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
  public partial class CRevUpdateWireData
  {
    /// <summary>
    /// The wires of the preselection, or every wire of the document when nothing is preselected.
    /// </summary>
    protected override List<Element> fetchElements()
    {
      if (m_preselectedElementList != null && m_preselectedElementList.Count > 0)
        return m_preselectedElementList.Where(e => e is Wire).ToList();
      return new FilteredElementCollector(m_document).OfClass(typeof(Wire)).ToList();
    }

    /// <summary>
    /// Each supply wire (also a forced one) gets its circuits' data; wires that may not be
    /// edited are counted and left alone.
    /// </summary>
    protected override void updateElements(List<Element> elementList)
    {
      foreach (Element element in elementList)
      {
        CRevWire wire = new CRevWire(element);
        if (!wire.PermissionToEdit)
        {
          m_notAccessCount++;
          continue;
        }

        ElementId unionElemId = null;
        ElementId circuitElemId = null;
        bool updated = false;
        if (wire.isSupplyWire(ref unionElemId, ref circuitElemId))
          updated = wire.setCircuitParamsToSupplyWire(false);
        else if (wire.isForcedSupplyWire(ref unionElemId, ref circuitElemId))
          updated = wire.setCircuitParamsToSupplyWire(true);
        if (updated)
          m_updatedCount++;
      }
    }
  }
}
