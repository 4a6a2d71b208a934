/*
 * Read-only bundle of a symbol's elements, origin and connection points, handed to
 * CRevMcsUserSymbol.buildGmModel.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
    public class CRevUCSSymbolData
    {
        private List<Element> m_elements;

        private List<CRevQmdConnectionPoint> m_points;

        private XYZ m_origin;

        public List<Element> elements
        {
            get
            {
                List<Element> elements = m_elements;
                return elements;
            }
        }

        public List<CRevQmdConnectionPoint> points
        {
            get
            {
                List<CRevQmdConnectionPoint> points = m_points;
                return points;
            }
        }

        public XYZ origin
        {
            get
            {
                XYZ origin = m_origin;
                return origin;
            }
        }

        /// <summary>
        /// Stores the caller's list references directly, so later changes to those lists show
        /// through elements and points.
        /// </summary>
        public CRevUCSSymbolData(List<Element> elements, XYZ origin, List<CRevQmdConnectionPoint> conPoints)
        {
            m_elements = elements;
            m_points = conPoints;
            m_origin = origin;
        }
    }
}
