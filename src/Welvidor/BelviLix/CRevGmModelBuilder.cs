/*
 * Classifies the boundary loops of Revit faces by shape, using static predicates that check how
 * many curves a loop has and which positions hold arcs or lines. The shapes tested are a sector, a
 * ring sector, a full circle or ring, an all-line polygon and a circular segment. Each predicate
 * only reads the lists it is given, and the two-loop circular check reuses the single-loop one.
 * The builder itself just holds a raw pointer to a CGmModel supplied by the caller. A private
 * helper converts Revit internal lengths to millimetres.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevGmModelBuilder
    {
        /// <summary>
        /// Stored exactly as passed in; nothing here allocates or frees it, so the caller must keep
        /// the model alive while the builder uses it.
        /// </summary>
        unsafe CGmModel* m_gm;

        public unsafe CRevGmModelBuilder(CGmModel* gm)
        {
            m_gm = gm;

        }

        /// <summary>
        /// True only for a three-curve loop with one arc and two lines; the three accepted orders
        /// cover every position the single arc can take, so it starts the loop, ends it or sits
        /// between the lines.
        /// </summary>
        public unsafe static bool isSectorFace(List<Curve> cuveList)
        {
            bool rs;
            if (cuveList.Count == 3)        // Sector face case
            {
                if (CRevGeomUtils.isArc(cuveList[0]) && CRevGeomUtils.isLine(cuveList[1])
                    && CRevGeomUtils.isLine(cuveList[2]))
                {
                    rs = true;
                }
                else if (CRevGeomUtils.isLine(cuveList[0]) && CRevGeomUtils.isLine(cuveList[1])
                    && CRevGeomUtils.isArc(cuveList[2]))
                {
                    rs = true;
                }
                else if (CRevGeomUtils.isLine(cuveList[0]) && CRevGeomUtils.isArc(cuveList[1])
                    && CRevGeomUtils.isLine(cuveList[2]))
                {
                    rs = true;
                }
                else
                {
                    rs = false;
                }
            }
            else
            {
                rs = false;
            }

            return rs;
        }


        /// <summary>
        /// Accepts a four-curve loop that alternates arc and line, starting with either kind, and
        /// then checks the two arcs for a shared centre and matching ends.
        /// </summary>
        public unsafe static bool isRingSectorFace(List<Curve> curveList)
        {
            bool rs;
            Arc curveOutArc = null, curveInArc = null; ;
            if (curveList.Count == 4)
            {
                bool isValid = false;
                curveOutArc = null;
                curveInArc = null;
                if (CRevGeomUtils.isArc(curveList[0]) && CRevGeomUtils.isLine(curveList[1])
                    && CRevGeomUtils.isArc(curveList[2]) && CRevGeomUtils.isLine(curveList[3]))
                {
                    // Which arc counts as outer depends only on its position in the loop; the
                    // radii are never compared.
                    curveOutArc = (Arc)curveList[0];
                    curveInArc = (Arc)curveList[2];
                    isValid = true;
                }
                else if (CRevGeomUtils.isLine(curveList[0]) && CRevGeomUtils.isArc(curveList[1])
                    && CRevGeomUtils.isLine(curveList[2]) && CRevGeomUtils.isArc(curveList[3]))
                {
                    curveOutArc = (Arc)curveList[1];
                    curveInArc = (Arc)curveList[3];
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }
                //check if the arc share same center
                if (isValid)
                {
                    // Concentric arcs are required; arcs with different centres return false even
                    // when the loop alternates correctly.
                    if (CRevGeomUtils.isAlmostEqualPoint(curveOutArc.Center, curveInArc.Center))
                    {
                        // A closed loop runs the outer arc one way and the inner arc back the
                        // other way, so the outer end must line up with the inner start. For
                        // example, an outer arc from 0 to 90 degrees and an inner arc from 90 back
                        // to 0 give an angle near 0, under the 0.001 radian limit.
                        if (Math.Abs((curveOutArc.GetEndPoint(1) - curveOutArc.Center).AngleTo(curveInArc.GetEndPoint(0) - curveInArc.Center)) < 0.001 &&
                                (Math.Abs((curveOutArc.GetEndPoint(0) - curveOutArc.Center).AngleTo(curveInArc.GetEndPoint(1) - curveInArc.Center)) < 0.001))
                        {
                            rs = true;
                        }
                        else
                        {
                            rs = false;
                        }
                    }
                    else
                    {
                        rs = false;
                    }
                }
                else
                {
                    rs = false;
                }
            }
            else
            {
                rs = false;
            }

            return rs;
        }


        /// <summary>
        /// Needs exactly two loops, and both must pass the single-loop circular test; any other
        /// loop count returns false.
        /// </summary>
        public unsafe static bool isCircularFace(List<List<Curve>> curveListList)
        {
            bool rs;
            if (curveListList.Count == 2)
            {
                if (isCircularFace(curveListList[0]) && isCircularFace(curveListList[1]))
                {
                    rs = true;
                }
                else
                {
                    rs = false;
                }
            }
            else
            {
                rs = false;
            }
            return rs;
        }

        /// <summary>
        /// Accepts one closed circle, or two arcs whose radii differ by less than 1e-06 and whose
        /// centres coincide, meaning one circle drawn as two arcs.
        /// </summary>
        public unsafe static bool isCircularFace(List<Curve> curveList)
        {
            bool rs;
            Arc curveOutArc, curveInArc = null;
            curveOutArc = null;
            if (curveList.Count == 1)         // Circle
            {
                if (CRevGeomUtils.isCircle(curveList[0]))
                {
                    rs = true;
                }
                else
                {
                    rs = false;
                }
            }
            else if (curveList.Count == 2)        // Ring
            {
                if (CRevGeomUtils.isArc(curveList[0]) && CRevGeomUtils.isArc(curveList[1]))
                {
                    curveInArc = (Arc)curveList[0];
                    curveOutArc = (Arc)curveList[1];
                    if (Math.Abs(curveInArc.Radius - curveOutArc.Radius) < 1e-06 && CRevGeomUtils.isAlmostEqualPoint(curveInArc.Center, curveOutArc.Center))
                    {
                        rs = true;
                    }
                    else
                    {
                        rs = false;
                    }
                }
                else
                {
                    rs = false;
                }
            }
            else
            {
                rs = false;
            }

            return rs;
        }



        /// <summary>
        /// True when every curve is a line. The curve count is never checked, so an empty list also
        /// returns true because the loop body never runs.
        /// </summary>
        public unsafe static bool isFilledPolyFace(List<Curve> curveList)
        {
            bool rs_flag = true, rs;
            Curve curve = null;
            rs = true;
            foreach (Curve curve_itr in curveList)
            {
                curve = curve_itr;
                if (CRevGeomUtils.isLine(curve))
                {
                    // rs_flag never changes from true, so this keeps rs true while the curves are
                    // lines.
                    rs = rs & rs_flag;
                }
                else
                {
                    rs = false;
                    // Stops at the first curve that is not a line, since the result is already
                    // false.
                    break;
                }
            }

            return rs;
        }


        /// <summary>
        /// Two curves, one arc and one line in either order, like a circular arc closed by a chord.
        /// </summary>
        public unsafe static bool isSegmentFace(List<Curve> cuveList)
        {
            bool rs;
            if (cuveList.Count == 2)        // Segment case, Line and Arc
            {
                if (CRevGeomUtils.isArc(cuveList[0]) && CRevGeomUtils.isLine(cuveList[1]))
                {
                    rs = true;
                }
                else if (CRevGeomUtils.isLine(cuveList[0]) && CRevGeomUtils.isArc(cuveList[1]))
                {
                    rs = true;
                }
                else
                {
                    rs = false;
                }
            }
            else
            {
                rs = false;
            }
            return rs;
        }

        /// <summary>
        /// Revit stores lengths in feet internally, so an input of 1.0 comes back as 304.8.
        /// </summary>
        private unsafe static double feet_to_mm(double value)
        {
            double rs;
            rs = UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Millimeters);
            return rs;
        }

    }
}
