/*
 * Holds the layout of a guide area tied to one Revit element: a coordinate system, width, height,
 * a list of row heights and a reverse flag, all exposed read-only. The row count and both
 * transforms are derived from the stored values rather than kept separately. isViewSupported
 * limits use to plan and section views. getLocationPoint_mm reads an element's point location and
 * returns it through ModuleUnits.CSH, or null if any step is missing.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

using Welvidor;
using Welvidor.BelviLix;

using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CGuideArea
    {
        protected CRevElement m_element;

        protected CoordinateSystem m_coordSystem_mm;
        protected double m_width_mm;
        protected double m_height_mm;
        protected List<double> m_rowHeights_mm;
        protected bool m_reverse;

        public CRevElement element { get { return m_element; } }

        public CoordinateSystem coordSystem_mm { get { return m_coordSystem_mm; } }
        public double width_mm { get { return m_width_mm; } }
        public double height_mm { get { return m_height_mm; } }

        public int rowCount
        {
            get
            {
                // Derived from the row-height list, so it can never disagree with the heights.
                return m_rowHeights_mm.Count;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so a caller that changes it also changes rowCount.
        /// </summary>
        public IList<double> rowHeights_mm { get { return m_rowHeights_mm; } }
        public bool reverse { get { return m_reverse; } }

        public Transform transformFrom
        {
            get
            {
                return m_coordSystem_mm.TransformFrom;
            }
        }

        public Transform transformTo
        {
            get
            {
                return m_coordSystem_mm.TransformTo;
            }
        }

        public static bool isViewSupported(View view)
        {
            // A null view, or any view that is neither a ViewPlan nor a ViewSection, fails both
            // casts and returns false.
            if ((view as ViewPlan) != null)
            {
                return true;
            }
            if ((view as ViewSection) != null)
            {
                return true;
            }

            return false;
        }



        protected static XYZ getLocationPoint_mm(Element elem)
        {
            Location locObj = null;
            LocationPoint locPoint = null;
            XYZ xyzPt = null;

            // Each check returns null instead of throwing: a null element, no location, a location
            // that is not a LocationPoint (for example a curve-based location), or a null point.
            if(elem == null)
                return null;

            locObj = elem.Location;
            if(locObj == null)
                return null;

            locPoint = locObj as LocationPoint;
            if(locPoint == null)
                return null;

            xyzPt = locPoint.Point;
            if(xyzPt == null)
                return null;

            return ModuleUnits.CSH(xyzPt);
        }


    }
}
