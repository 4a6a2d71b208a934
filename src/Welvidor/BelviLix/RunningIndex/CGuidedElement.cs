/*
 * Orders elements by a guide point. CGuidedElement holds an element, its location and a guide
 * location. compare ranks two of them by guide X, then Y, then Z, and CGuidedElementComparer
 * adapts that to IComparer so List.Sort and similar calls can use it. CGuideAreaFilterRule accepts
 * every connector, and accepts an element only when CGuideArea.createFromElement builds a guide
 * area from it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;


namespace Welvidor.BelviLix.RunningIndex
{
    class CGuidedElement
    {
        public CRevElement element
        {
            get
            {
                CRevElement cRevElement = m_element;
                return cRevElement;
            }
        }
        public XYZ location_mm
        {
            get
            {
                XYZ xYZ = m_location_mm;
                return xYZ;
            }
        }
        public XYZ guideLocation_mm
        {
            get
            {
                XYZ xYZ = m_guideLocation_mm;
                return xYZ;
            }
        }
        /// <summary>
        /// Null sorts before non-null, and two nulls are equal. Otherwise, coordinates that differ
        /// by less than 0.001 count as equal, and the first axis that differs decides, in the order
        /// X, Y, Z. reverse flips only the X order; Y and Z stay ascending. Example: guides (5,1,0)
        /// and (2,9,0) give 1, or -1 with reverse; (2,1,0) and (2.0005,3,0) tie on X and give -1
        /// from Y.
        /// </summary>
        public static int compare(CGuidedElement elem1, CGuidedElement elem2, [MarshalAs(UnmanagedType.U1)] bool reverse)
        {
            int result;
            XYZ fLeft = null;
            XYZ fRight = null;
            if (elem1 == null && elem2 == null)
            {
                result = 0;
            }
            else if (elem1 == null)
            {
                result = -1;
            }
            else if (elem2 == null)
            {
                result = 1;
            }
            else
            {
                // fRight holds elem1's point and fLeft holds elem2's, so a negative result puts
                // elem1 first.
                fRight = elem1.guideLocation_mm;
                fLeft = elem2.guideLocation_mm;
                bool bIsEqualZ, bIsEqualY, bIsEqualX;
                bIsEqualX = Math.Abs(fRight.X - fLeft.X) < 0.001;
                bIsEqualY = Math.Abs(fRight.Y - fLeft.Y) < 0.001;
                bIsEqualZ = Math.Abs(fRight.Z - fLeft.Z) < 0.001;

                if (!bIsEqualX)
                {
                    if (fRight.X < fLeft.X)
                    {
                        result = (reverse ? 1 : -1);
                    }
                    else
                    {
                        result = (reverse ? -1 : 1);
                    }
                }
                else if (!bIsEqualY)
                {
                    if (fRight.Y < fLeft.Y)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (!bIsEqualZ)
                {
                    if (fRight.Z < fLeft.Z)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns its argument unchanged, null included.
        /// </summary>
        public static CGuidedElement getObject(CGuidedElement obj)
        {
            CGuidedElement cMRVGuidedElement = obj;
            return cMRVGuidedElement;
        }
        protected CRevElement m_element;
        protected XYZ m_location_mm;
        protected XYZ m_guideLocation_mm;
    }
    /// <summary>
    /// The default constructor sorts ascending on all three axes; passing true makes only X
    /// descending.
    /// </summary>
    class CGuidedElementComparer : IComparer<CGuidedElement>
    {
        public CGuidedElementComparer([MarshalAs(UnmanagedType.U1)] bool reverse)
        {
            m_reverse = reverse;
        }
        public CGuidedElementComparer()
        {
            m_reverse = false;
        }
        public virtual int Compare(CGuidedElement elem1, CGuidedElement elem2)
        {
            int num = CGuidedElement.compare(elem1, elem2, m_reverse);
            GC.KeepAlive(this);
            int result = num;
            return result;
        }
        protected bool m_reverse;
    }
    public class CGuideAreaFilterRule : CRevElementFilterRuleBase
    {
        public CGuideAreaFilterRule()
        {
        }
        /// <summary>
        /// Every connector passes, so only the element check filters.
        /// </summary>
        protected override bool checkConnectorMatch(CRevConnector con)
        {
            bool result = true;
            return result;
        }
        /// <summary>
        /// An element passes when CGuideArea.createFromElement returns non-null for it. The created
        /// area is thrown away, so each check builds one again.
        /// </summary>
        protected override bool checkElementMatch(CRevElement revElem)
        {
            CGuideArea cMCREVGuideArea = null;
            cMCREVGuideArea = CGuideArea.createFromElement(revElem);
            GC.KeepAlive(this);
            int num;
            if (cMCREVGuideArea != null)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            bool result = num != 0;
            return result;
        }
    }
}
