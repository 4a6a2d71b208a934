using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Element = Autodesk.Revit.DB.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevDrawWireGeomCache
    {
        /// <summary>Caches the 2D symbol of every family instance in the view that has an electrical connector.</summary>
        private void addDevices()
        {
            foreach (Element element in new FilteredElementCollector(m_document, m_view.Id).OfClass(typeof(FamilyInstance)))
            {
                ConnectorManager manager = ((FamilyInstance)element).MEPModel?.ConnectorManager;
                if (manager != null && manager.Connectors.Cast<Connector>().Any(c => c.Domain == Domain.DomainElectrical))
                    addDevice(element);
            }
        }

        /// <summary>Adds the cached devices whose symbol box holds the point (in plan).</summary>
        private void getIntersectedDevices(XYZ point, ref List<Element> elements)
        {
            foreach (KeyValuePair<long, System.Tuple<List<Curve>, BoundingBox>> device in m_deviceData)
            {
                if (device.Value.Item2 != null && device.Value.Item2.IsPointInBoundingBoxXY(point))
                {
                    Element element = m_document.GetElement(ElemId.Create(device.Key));
                    if (element != null)
                        elements.Add(element);
                }
            }
        }

        /// <summary>Adds the cached wires with a free end whose box holds the point (in plan).</summary>
        private void getIntersectedWires(XYZ point, ref List<Element> elements)
        {
            foreach (KeyValuePair<long, System.Tuple<BoundingBox, BoundingBox>> wire in m_wireData)
            {
                if ((wire.Value.Item1 != null && wire.Value.Item1.IsPointInBoundingBoxXY(point))
                    || (wire.Value.Item2 != null && wire.Value.Item2.IsPointInBoundingBoxXY(point)))
                {
                    Element element = m_document.GetElement(ElemId.Create(wire.Key));
                    if (element != null)
                        elements.Add(element);
                }
            }
        }
    }
}
