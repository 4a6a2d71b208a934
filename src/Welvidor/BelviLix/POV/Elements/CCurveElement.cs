/*
 * Wraps a curve-based MEP element with one or two path curves, plus category ids and connectors
 * that callers fill in. A second curve, when given, replaces the first as the effective path. That
 * path feeds both the fitting-point test and the bounding box. The first curve then only marks
 * which points of the second lie off it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.POV.Elements
{
    class CCurveElement : CMEPElement
    {
        protected CRevCurveElement   m_curve;
        /// <summary>
        /// m_path2 may be null; whether it is set alone decides hasFittings and which curve path
        /// returns.
        /// </summary>
        protected Curve              m_path1, m_path2;
        protected List<long>         m_cats;
        protected List<CRevConnector>  m_conns;

        public CCurveElement(CRevCurveElement curve, CDocument doc, Curve path1, Curve path2)
            : base(curve, doc)
        {
            m_curve = curve;
            m_path1 = path1;
            m_path2 = path2;
            // Both lists start empty, and categories and connectors hand them out live, so callers
            // add to them in place; hasCategory scans m_cats in order.
            m_cats = new List<long>();
            m_conns = new List<CRevConnector>();
        }

        public CRevCurveElement curve { get { return m_curve; } }
        public Curve            path
        {
            get
            {
                Curve cv = (m_path2 != null) ? m_path2 : m_path1;
                return cv;
            }
        }
        public bool hasFittings
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool b = (m_path2 != null);
                GC.KeepAlive(this);
                return b;
            }
        }
        public List<long>           categories { get { return m_cats; } }
        public List<CRevConnector>  connectors { get { return m_conns; } }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isFittingPoint(XYZ pt)
        {
            // Tolerance for Curve.Distance, in the curves' own units. Example: path1 runs from
            // (0,0,0) to (10,0,0) and path2 from (-1,0,0) to (11,0,0). The point (10.5,0,0) lies
            // on path2 and 0.5 off path1, so it is a fitting point. The point (5,0,0) lies on both
            // curves, so it is not.
            const double eps = 0.0001;

            if (path.Distance(pt) > eps)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (m_path2 == null)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (m_path1.Distance(pt) <= eps)
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasCategory(long cat)
        {
            if (m_cats == null)
            {
                return false;
            }
            foreach (long catx in m_cats)
            {
                if (catx == cat)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        protected override BoundingBox getBoundingBox_ft()
        {
            // Curve
            Curve    cv;
            XYZ      pt2, pt1;
            BoundingBox   bb = null;

            cv = null;
            pt1 = null;
            pt2 = null;
            bb = null;
            if (path != null)
            {
                cv = path;
                if (document.transform != null)
                {
                    cv = path.CreateTransformed(document.transform);
                }
                if (cv != null)
                {
                    // Only the two end points span the box, so any part of a curved path that
                    // bulges past them is not enclosed; a null path yields a null box.
                    pt1 = cv.GetEndPoint(0);
                    pt2 = cv.GetEndPoint(1);
                    if ((pt1 != null) && (pt2 != null))
                    {
                        bb = new BoundingBox(pt1, pt2);
                    }
                }
            }

            GC.KeepAlive(this);
            return bb;
        }
    }
}
