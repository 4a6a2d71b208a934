using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Master;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevMEPDistributionPartEditor
    {
        /// <summary>
        /// Opens the family of a generic distribution box (ventilation) for editing, sized like
        /// the instance, with its faces and existing connectors read.
        /// </summary>
        public CRevMEPDistributionPartEditor(FamilyInstance instance)
        {
            m_instance = instance;
            m_projectDoc = instance.Document;
            m_isManhole = false;
            m_boxFaces = new Dictionary<string, PlanarFace>();
            m_existingConnectors = new List<ConnectorDataByInstanceCS>();
            m_parameterSet = new List<CParameter>();
            m_familyDoc = m_projectDoc.EditFamily(instance.Symbol.Family);
            initVentDB();
        }

        /// <summary>
        /// Gives the box a duct connector where each duct enters it (on a connector holder on the
        /// box face, in the duct's shape, size and system), loads the family back into the project
        /// and lists each duct end with the point on the box where it is to be joined. Ducts that
        /// meet an existing connector are only listed. False when a duct's face or holder is not
        /// found, or the family does not load.
        /// </summary>
        public bool updateDuctConnectors(List<Duct> ducts, List<Tuple<Connector, XYZ>> conNewLocs)
        {
            if (m_familyDoc == null)
                return false;
            Transform instanceTransform = m_instance.GetTransform();
            using (Transaction trans = new Transaction(m_familyDoc, "Add connectors"))
            {
                trans.Start();
                foreach (Duct duct in ducts)
                {
                    if (!MEPCurveCollision.GetIntersectionToBoxForInstance(m_instance, m_boxLength, m_boxWidth, m_boxHeight, duct,
                            out Connector ductConn, out XYZ _, out XYZ atBox))
                        continue;
                    conNewLocs.Add(Tuple.Create(ductConn, atBox));
                    if (hasConnectorAt(atBox))
                        continue;

                    XYZ position = atBox.TransformTo(instanceTransform);
                    PlanarFace boxFace = m_boxFaces.Values.FirstOrDefault(f => Math.Abs((position - f.Origin).DotProduct(f.FaceNormal.Normalize())) < 1e-4);
                    FamilySymbol holderSymbol = ElementIter.FamilySymbol(m_familyDoc, "RectRotatingConnectorHolder", "RectRotatingConnectorHolder");
                    if (boxFace == null || holderSymbol == null)
                    {
                        trans.RollBack();
                        return false;
                    }
                    holderSymbol.Activate();
                    XYZ outward = boxFace.FaceNormal.Normalize();
                    FamilyInstance holder = m_familyDoc.Create.NewFamilyInstance(boxFace.Reference, position, outward.CrossProduct(XYZ.BasisZ), holderSymbol);
                    m_familyDoc.Regenerate();
                    PlanarFace connectorFace = getConnectorFace(holder, position, outward);
                    if (connectorFace == null)
                    {
                        trans.RollBack();
                        return false;
                    }
                    ConnectorElement connector = ConnectorElement.CreateDuctConnector(m_familyDoc, ductConn.DuctSystemType, ductConn.Shape, connectorFace.Reference);
                    if (ductConn.Shape == ConnectorProfileType.Round)
                    {
                        connector.Radius = ductConn.Radius;
                    }
                    else
                    {
                        connector.Width = ductConn.Width;
                        connector.Height = ductConn.Height;
                    }
                }
                trans.Commit();
            }
            return m_familyDoc.LoadFamily(m_projectDoc, new FamilyLoadOptions()) != null;
        }

        /// <summary>
        /// The ducts joined to the box whose section does not lie wholly on the box face it meets
        /// (the box centred on the instance's bounding box and turned with it, sized by the given
        /// length, width and height).
        /// </summary>
        public static List<ElementId> partiallyConnectedDucts(FamilyInstance box, double length, double width, double height)
        {
            List<ElementId> partial = new List<ElementId>();
            BoundingBoxXYZ bb = box.get_BoundingBox(null);
            ConnectorSet connectors = box.MEPModel?.ConnectorManager?.Connectors;
            if (bb == null || connectors == null)
                return partial;

            XYZ center = (bb.Min + bb.Max) / 2.0;
            Transform t = box.GetTransform();
            XYZ[] axes = { t.BasisX.Normalize(), t.BasisY.Normalize(), t.BasisZ.Normalize() };
            double[] halves = { length / 2.0, width / 2.0, height / 2.0 };
            foreach (Connector conn in connectors)
            {
                Connector ductEnd = conn.IsConnected ? conn.AllRefs.Cast<Connector>().FirstOrDefault(c => c.Owner is Duct) : null;
                if (ductEnd == null)
                    continue;
                XYZ offset = conn.Origin - center;
                Transform cs = conn.CoordinateSystem;
                double halfX = conn.Shape == ConnectorProfileType.Round ? conn.Radius : conn.Width / 2.0;
                double halfY = conn.Shape == ConnectorProfileType.Round ? conn.Radius : conn.Height / 2.0;
                for (int i = 0; i < 3; i++)
                {
                    // The axis the connector faces along is the face's normal; the section must fit the other two.
                    if (Math.Abs(cs.BasisZ.DotProduct(axes[i])) > 0.99)
                        continue;
                    double reach = Math.Abs(offset.DotProduct(axes[i]))
                        + Math.Abs(cs.BasisX.DotProduct(axes[i])) * halfX + Math.Abs(cs.BasisY.DotProduct(axes[i])) * halfY;
                    if (reach > halves[i] + 1e-6)
                    {
                        partial.Add(ductEnd.Owner.Id);
                        break;
                    }
                }
            }
            return partial;
        }

        private bool hasConnectorAt(XYZ point)
        {
            ConnectorSet connectors = m_instance.MEPModel?.ConnectorManager?.Connectors;
            return connectors != null && connectors.Cast<Connector>().Any(c => c.Origin.IsAlmostEqualTo(point));
        }
    }
}
