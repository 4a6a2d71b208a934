/*
 * Base for MEP elements handled as solids. Position and nominal dimensions come from overridable
 * getters and are cached on first read, and location_mm is the origin of that position. The grille
 * and direction-above flags go through their getters again on every read. The static useInsulation
 * switch is shared by all instances and subclasses.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CSolidElement : CMEPElement
    {
        protected CCoordinateSystem  m_position_mm;
        // Nominal dimensions.
        protected DimensionData      m_nominalDims_mm;

        public XYZ                    location_mm
        {
            get
            {
                XYZ pt = (position_mm != null) ? position_mm.origin : null;
                GC.KeepAlive(this);
                return pt;
            }
        }
        public CCoordinateSystem      position_mm
        {
            get
            {
                if (m_position_mm == null)
                {
                    m_position_mm = getPosition_mm();
                }
                return m_position_mm;
            }
        }
        public DimensionData          nominalDimensions_mm
        {
            get
            {
                if (m_nominalDims_mm == null)
                {
                    m_nominalDims_mm = getNominalDimensions_mm();
                }
                return m_nominalDims_mm;
            }
        }
        public bool                   hasGrille
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Example: a thickness of 0.0005 reports no grille, while 0.002 reports one; the
                // thickness is recomputed on each read.
                bool b = (grilleThickness_mm > 0.001);
                return b;
            }
        }
        public double                 grilleThickness_mm
        {
            get
            {
                double d = getGrilleThickness_mm();
                return d;
            }
        }
        public bool                   hasDirAbove
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool b = getHasDirAbove();
                return b;
            }
        }

        /// <summary>
        /// Whether insulation adds to the element's geometry and size (on unless a caller turns it
        /// off).
        /// </summary>
        public static bool useInsulation { get; set; } = true;

        public CSolidElement(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
            // Caches start empty, so position and nominal dimensions are computed on first read;
            // null results are not kept and are recomputed on later reads.
            m_position_mm = null;
            m_nominalDims_mm = null;
        }

        protected virtual DimensionData getNominalDimensions_mm()
        {
            // Default for elements without a nominal size; subclasses override it.
            DimensionData dims = null;
            return dims;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool getHasDirAbove()
        {
            bool b = false;
            return b;
        }
    }
}
