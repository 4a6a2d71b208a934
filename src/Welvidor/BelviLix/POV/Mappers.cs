/*
 * Geometry holders that work in Revit's internal feet. CCoordinateSystem stores an origin and
 * three axes, normalizing the valid ones. It reports handedness and builds transforms in both
 * directions. CBox pairs a coordinate system with a bounding box and passes both to
 * CBoxSolidMapper for a solid. CArc keeps arc data and builds its coordinate system lazily from
 * the arc's directions. A param_k factor converts lengths in feet to arc parameters.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.POV
{
    class CCoordinateSystem
    {
        protected XYZ m_origin;
        protected XYZ m_x;
        protected XYZ m_y;
        protected XYZ m_z;

        /// <summary>
        /// Only axes that pass isFpValid are normalized; others are stored as given. Orthogonality
        /// is not checked.
        /// </summary>
        public CCoordinateSystem(XYZ origin, XYZ x, XYZ y, XYZ z)
        {
            m_origin = origin;
            m_x = x;
            m_y = y;
            m_z = z;
            
            if (CRevUtil.isFpValid(m_x))
                m_x = m_x.Normalize();
            if (CRevUtil.isFpValid(m_y))
                m_y = m_y.Normalize();
            if (CRevUtil.isFpValid(m_z))
                m_z = m_z.Normalize();
        }

        public XYZ origin { get { return m_origin; } }
        public XYZ X { get { return m_x; } }
        public XYZ Y { get { return m_y; } }
        public XYZ Z { get { return m_z; } }

        /// <summary>
        /// Tests X cross Y against Z within IsAlmostEqualTo's tolerance: X=(1,0,0), Y=(0,1,0),
        /// Z=(0,0,1) gives true, while Z=(0,0,-1) gives false. A null axis also gives false.
        /// </summary>
        public bool rightHanded
        { 
            get 
            {
                if (X == null || Y == null || Z == null)
                    return false;
                if (!X.CrossProduct(Y).IsAlmostEqualTo(Z))
                    return false;
                return true;
            } 
        }

        /// <summary>
        /// Simply the negation, so a missing or non-orthogonal axis set also counts as left-handed.
        /// </summary>
        public bool leftHanded { get { return !rightHanded; } }

        /// <summary>
        /// The inverse of transformFrom, so it maps model coordinates into this system's local
        /// coordinates.
        /// </summary>
        public Transform transformTo
        {
            get
            {
                Transform ret = null;
                ret = transformFrom;
                if (ret == null)
                    return null;
                ret = ret.Inverse;
                if (ret == null)
                    return null;
                return ret;
            }
        }

        /// <summary>
        /// Maps local coordinates to model coordinates: local (1,0,0) lands at origin + X. A new
        /// Transform is built on each read.
        /// </summary>
        public Transform transformFrom
        {
            get
            {
                Transform ret = null;
                ret = Transform.Identity;
                ret.Origin = origin;
                ret.BasisX = X;
                ret.BasisY = Y;
                ret.BasisZ = Z;
                return ret;
            }
        }
    }

    class CBox
    {
        protected CCoordinateSystem m_cs;
        protected BoundingBox m_bbox;

        public CCoordinateSystem coordSystem { get { return m_cs; } }
        public BoundingBox boundingBox { get { return m_bbox; } }

        /// <summary>
        /// The result depends entirely on CBoxSolidMapper and on the box and coordinate system held
        /// here.
        /// </summary>
        public Solid getSolid()
        {
            Solid ret = CBoxSolidMapper.resultFor(boundingBox, coordSystem);
            return ret;
        }
    }

    class CArc
    {
        protected Arc m_arc_ft;

        protected XYZ m_center_ft;
        protected XYZ m_normal;
        protected double m_radius_ft;
        protected XYZ m_endPoint1_ft;
        protected XYZ m_endPoint2_ft;
        protected CCoordinateSystem m_cs_ft;

        /// <summary>
        /// Feet per unit of arc parameter.
        /// </summary>
        protected double m_param_k;

        public Arc arc_ft { get { return m_arc_ft; } }

        public XYZ center_ft { get { return m_center_ft; } }
        public XYZ normal { get { return m_normal; } }
        public double radius_ft { get { return m_radius_ft; } }
        
        public XYZ endPoint1_ft { get { return m_endPoint1_ft; } }
        public XYZ endPoint2_ft { get { return m_endPoint2_ft; } }

        /// <summary>
        /// Built on first access. A null result is not cached, so it is rebuilt on every access
        /// until it succeeds.
        /// </summary>
        public CCoordinateSystem cs_ft { get { if (m_cs_ft == null) m_cs_ft = getCoordinateSystem_ft(); return m_cs_ft; } }

        public double param_k { get { return m_param_k; } }

        /// <summary>
        /// Divides by param_k: with param_k 2, 3 ft gives 1.5. A param_k of 0 gives an infinite or
        /// NaN result.
        /// </summary>
        public double feet_to_param(double value)
        {
            double ret = value / param_k;
            return ret;
        }
        public double param_to_feet(double value)
        {
            double ret = value * param_k;
            return ret;
        }

        /// <summary>
        /// Returns null when either arc direction fails isFpValid. The arguments are passed in this
        /// order, so the system's X axis is the arc normal, Y is the arc's XDirection and Z is its
        /// YDirection.
        /// </summary>
        protected CCoordinateSystem getCoordinateSystem_ft()
        {
            XYZ dirX = null;
            XYZ dirY = null;
            dirX = m_arc_ft.XDirection;
            dirY = m_arc_ft.YDirection;
            if (!CRevUtil.isFpValid(dirX) || !CRevUtil.isFpValid(dirY))
                return null;

            CCoordinateSystem ret = new CCoordinateSystem(center_ft, normal, dirX.Normalize(), dirY.Normalize());
            return ret;
        }
    }
}
