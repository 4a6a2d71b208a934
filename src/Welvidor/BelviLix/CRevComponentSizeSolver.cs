/*
 * Finds which MEP curve an accessory sits on, and what size applies to an element.
 * resolveReferenceCurve walks an accessory's mechanical end connectors to the widest neighbouring
 * curve, ranking candidates with compareRadius, which measures each connector with
 * getHydraulicDiameter. resolveSize returns a pipe's own dimensions through findValveSize or, for
 * other elements, the size of the first non-electrical end connector. supportsMCSizing asks the
 * loaded component, passing project data from the document wrapper obtained in the constructor.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevComponentSizeSolver
    {
        /// <summary>
        /// Document wrapper from CRevDocument.get; supportsMCSizing reads its virtual project data.
        /// </summary>
        CRevDocument m_rdocument;

        public CRevComponentSizeSolver(Document document) 
        {
            m_rdocument = CRevDocument.get(document);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns null for anything that is not an accessory, or when no end connector leads to a
        /// curve; isSwapped is reset to false first, so callers never keep a stale value.
        /// </summary>
        public CRevDetailedElement resolveReferenceCurve(CRevDetailedElement component, ref bool isSwapped)
        {
            isSwapped = false;

            if(component == null)
                throw new System.ArgumentNullException("component");

            CRevConnector thatConnector = null;
            CRevConnector neighbour;
            CRevConnector thisConnector = null;

            // Accessories can be connected to MEP curve by tap or connector
            if (component.isAccessory())
            {
                thatConnector = null;
                thisConnector = null;
                foreach (CRevConnector it in component.endConnectorsMechanical)
                {
                    // Do not jump out from MEP curve
                    neighbour = it.neighbour(CRevNeighbourFlags.onlyMepCurveDontPassTap);

                    // compareRadius ranks an empty current best as smaller, so the first valid
                    // neighbour is always taken; a later one replaces it only when strictly wider,
                    // so on equal sizes the first one found wins. Example: neighbours measuring
                    // 0.1 and then 0.15 leave 0.15 chosen.
                    if ((bool)neighbour && compareRadius(thatConnector, neighbour) < 0)
                    {
                        thatConnector = neighbour;
                        thisConnector = it;
                    }
                }
                if ((bool)thatConnector)
                {
                    if (thatConnector.owner != null)
                    {
                        // Find if connected to start
                        isSwapped = thisConnector.isSwapped(thatConnector);
                        // The result wraps the owner of the chosen neighbour connector, which is
                        // the curve, not the accessory itself.
                        CRevDetailedElement referenceCurve = CRevElementFactory.instance.createDetailedElement(thatConnector.owner);
                        GC.KeepAlive(this);
                        return referenceCurve;
                    }
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Pipes take the pipe's own size; any other element uses the first end connector left
        /// after electrical ones are filtered out, so electrical connectors never decide the size.
        /// </summary>
        public DimensionData resolveSize(CRevDetailedElement elem, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool isZoneValve)
        {
            if (elem == null)
                throw new ArgumentNullException("referenceCurve");

            if (elem.isPipe())
            {
                // Look valve size
                GC.KeepAlive(this);
                return findValveSize((CRevCurveElement)elem, isZoneValve);
            }

            DimensionData result = elem.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical).connectorAt(0).size;

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// False unless elem.product is a CRevComponent; then the component decides, from the
        /// project, the part class id and the product family id.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool supportsMCSizing(CRevProductElement elem)
        {
            CRevComponent pc = null;
            bool bVal = false;

            // First try loaded component
            pc = elem.product as CRevComponent;
            if (pc != null)
            {
                bVal = pc.supportMcSizing(m_rdocument.virtualData.project, elem.product.classification.partClassId, elem.product.productFamilyId);
            }


            GC.KeepAlive(this);
            return bVal;
        }

        /// <summary>The size a valve takes in the pipe: the pipe's own size.</summary>
        private DimensionData findValveSize(CRevCurveElement pipe, bool isZoneValve)
        {
            return pipe.dimensions;
        }

        /* Returns -1 if con1 small than con2, 0 if same and 1 if bigger */
        private static int compareRadius(CRevConnector conn1, CRevConnector conn2)
        {
            if (!(bool)conn1)
                return -1;
            if (!(bool)conn2)
                return 1;
            double rad1 = getHydraulicDiameter(conn1);
            double rad2 = getHydraulicDiameter(conn2);
            if (Math.Abs(rad1 - rad2) < 1e-9) 
                return 0;
            if (rad1 < rad2)
                return -1;
            
            return 1;
        }

        /// <summary>
        /// Round connectors use their diameter; every other shape except Invalid uses 2·W·H/(W+H),
        /// the hydraulic diameter of a rectangle. Example: 0.4 by 0.2 gives 2·0.4·0.2/0.6 ≈ 0.267.
        /// An Invalid shape, or a connector failing the bool test, gives 0, which ranks as the
        /// smallest.
        /// </summary>
        private static double getHydraulicDiameter(CRevConnector conn)
        {
            if ((bool)conn)
            {
                if (conn.shape == Autodesk.Revit.DB.ConnectorProfileType.Round)
                {
                    return conn.Dimensions.Diameter;
                }
                else if (conn.shape != Autodesk.Revit.DB.ConnectorProfileType.Invalid)
                {
                    return 2 * conn.Dimensions.Width * conn.Dimensions.Height / (conn.Dimensions.Width + conn.Dimensions.Height);
                }
            }

            return 0;
        }
    }
}
