/*
 * Records how one Revit element sits relative to a guide curve: its location, projection point,
 * position along the curve, distance from it and a z value. These records are then ordered. create
 * wraps the constructor that takes the curve and the element. compare orders records by position
 * along the line, then by distance, then by z. The reverse flag flips only the z tie-break.
 * CGuidedLineElementComparer uses compare to sort records.
 */
using System;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CGuidedLineElement
    {
        protected CRevElement m_element = null;
        protected XYZ m_location = null;
        protected XYZ m_projectionPoint = null;
        /// <summary>
        /// The double.MinValue default makes a record with no projection set sort before every real
        /// position.
        /// </summary>
        protected double m_projectionOnLine = double.MinValue;

        /// <summary>
        /// The double.MaxValue default makes an unset distance lose the distance tie-break against
        /// any measured one.
        /// </summary>
        protected double m_distance = double.MaxValue;

        protected double m_zPoint = 0.0;


        public CRevElement element
        {
            get { return m_element; }
        }

        public XYZ location
        {
            get
            {
                return m_location;
            }
        }

        public XYZ projectionPoint
        {
            get
            {
                return m_projectionPoint;
            }
        }

        public double projectionOnLine
        {
            get
            {
                return m_projectionOnLine;
            }
        }

        public double distance
        {
            get
            {
                return m_distance;
            }
        }

        public double zPoint
        {
            get
            {
                return m_zPoint;
            }
        }

        public static CGuidedLineElement create(Curve line, CRevElement elem)
        {
            CGuidedLineElement guidePoint = null;
            guidePoint = new CGuidedLineElement(line, elem);

            return guidePoint;
        }

        public static int compare(CGuidedLineElement elem1, CGuidedLineElement elem2, bool reverse)
        {
            // Nulls sort first, and two nulls count as equal.
            if (elem1 == null && elem2 == null)
                return 0;
            if (elem1 == null)
                return -1;
            if (elem2 == null)
                return 1;

            // Positions are compared exactly, with no tolerance, so any difference along the line
            // decides the order before distance is looked at.
            int compRet = elem1.projectionOnLine.CompareTo(elem2.projectionOnLine);
            if (compRet != 0)
            {
                return compRet;
            }

            // Distances within 0.001 count as equal. For example, 2.0004 and 2.0 fall through to
            // the z test, while for 2.002 against 2.0 the 2.0 comes first.
            bool identicalDistance = Math.Abs(elem1.distance - elem2.distance) < 0.001;
            if (!identicalDistance)
            {
                if (elem1.distance < elem2.distance)
                {
                    return -1;
                }
                return 1;
            }

            // With reverse false the lower z comes first. With reverse true the higher z comes
            // first. For example, z 1.0 against 3.0 returns -1, or 1 when reversed.
            bool identicalZ = Math.Abs(elem1.zPoint - elem2.zPoint) < 0.001;
            if (!identicalZ)
            {
                if (elem1.zPoint < elem2.zPoint)
                {
                    return (reverse) ? 1 : -1;
                }
                else
                {
                    return (reverse) ? -1 : 1;
                }
            }
            return 0;
        }

        public static CGuidedLineElement getObject(CGuidedLineElement obj)
        {
            // Returns its argument unchanged.
            return obj;
        }
    }
}
