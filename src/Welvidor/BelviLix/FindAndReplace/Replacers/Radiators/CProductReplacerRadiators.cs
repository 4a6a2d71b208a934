/*
 * Holds the data the radiator replacer passes around. It covers a coordinate frame made of an
 * origin and three axes, and a connector configuration with inlet, outlet, sizes and host face. It
 * also covers a target position with separate inlet and outlet move vectors, and the move to apply
 * to connected elements. CCoordinateSystem cannot be changed after construction, while the other
 * classes are mutable holders filled through constructors or setters. CMoveInfo resolves the curve
 * element behind its connector on first use and caches it together with a combined element list.
 * Assigning the connector or the element list drops both caches, so the next read rebuilds them.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Welvidor;

using Colour = System.Drawing.Color;
using Line = Autodesk.Revit.DB.Line;


namespace Welvidor.BelviLix.FindAndReplace.Replacers.Radiators
{
    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Represents three vectors that form a coordinate system.
    /// </summary>
    internal class CCoordinateSystem
    {
        //----------------------------------------------------------------- <<<<
        public XYZ origin
        {
            get
            {
                // Returns the stored reference as given to the constructor, or null after the
                // parameterless one.
                XYZ result = m_origin;
                return result;
            }
        }
        
        public XYZ X
        {
            get
            {
                XYZ result = m_x;
                return result;
            }
        }
        
        public XYZ Y
        {
            get
            {
                XYZ result = m_y;
                return result;
            }
        }
        
        public XYZ Z
        {
            get
            {
                XYZ result = m_z;
                return result;
            }
        }
        
        /// <summary>
        /// True only when all three axes are set and X × Y is almost equal to Z, using
        /// XYZ.IsAlmostEqualTo. Example: X=(1,0,0) and Y=(0,1,0) give (0,0,1), so Z=(0,0,1) is
        /// right-handed and Z=(0,0,-1) is not. The axes are not normalised first, so X=(2,0,0) with
        /// the same Y and Z also fails, because the product is (0,0,2).
        /// </summary>
        public bool rightHanded
        {
            get
            {
                // Checking for null first keeps CrossProduct from being called on a missing axis.
                if ((X == null) || (Y == null) || (Z == null))
                {
                    return false;
                }

                if (!X.CrossProduct(Y).IsAlmostEqualTo(Z))
                {
                    GC.KeepAlive(this);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Plain negation of rightHanded, so it is also true when an axis is null or when Z is
        /// neither X × Y nor its opposite; it never tests X × Y against -Z.
        /// </summary>
        public bool leftHanded
        {
            get
            {
                bool result = (rightHanded == false);
                return result;
            }
        }   // leftHanded

        //----------------------------------------------------------------- <<<<
        public CCoordinateSystem(XYZ origin, XYZ x, XYZ y, XYZ z)
        {
            // Stores the four vectors as given; nothing checks that the axes are unit length or
            // perpendicular, and only rightHanded looks at how they relate.
            m_origin = origin;
            m_x = x;
            m_y = y;
            m_z = z;
        }   // CCoordinateSystem

        /// <summary>
        /// Leaves every vector null, and with no setters only a derived class can fill them, so
        /// rightHanded stays false.
        /// </summary>
        public CCoordinateSystem()
        {
            m_origin = null;
            m_x = null;
            m_y = null;
            m_z = null;
        }   // CCoordinateSystem

        //----------------------------------------------------------------- <<<<
        protected XYZ m_origin;
        protected XYZ m_x;
        protected XYZ m_y;
        protected XYZ m_z;
    }   // CCoordinateSystem

    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Stores a detailed description of a connector on a radiator.
    /// </summary>
    internal class CConfig
    {
        //----------------------------------------------------------------- <<<<
        public CCoordinateSystem location
        {
            get
            {
                CCoordinateSystem result = m_location;
                return result;
            }

            set
            {
                m_location = value;
            }
        }   // location

        public CCoordinateSystem orientation
        {
            get
            {
                CCoordinateSystem result = m_orientation;
                return result;
            }

            set
            {
                m_orientation = value;
            }
        }   // orientation

        public CPosition inlet
        {
            get
            {
                CPosition result = m_inlet;
                return result;
            }

            set
            {
                m_inlet = value;
            }
        }   // inlet

        public CPosition outlet
        {
            get
            {
                CPosition result = m_outlet;
                return result;
            }

            set
            {
                m_outlet = value;
            }
        }   // outlet

        /// <summary>
        /// The three sizes are plain doubles stored without conversion or range check; the
        /// parameterless constructor leaves them at 0.0.
        /// </summary>
        public double width_mm
        {
            get
            {
                double result = m_width_mm;
                return result;
            }

            set
            {
                m_width_mm = value;
            }
        }   // width_mm

        public double height_mm
        {
            get
            {
                double result = m_height_mm;
                return result;
            }

            set
            {
                m_height_mm = value;
            }
        }   // height_mm

        public double length_mm
        {
            get
            {
                double result = m_length_mm;
                return result;
            }

            set
            {
                m_length_mm = value;
            }
        }   // length_mm

        /// <summary>
        /// Filled from the constructor parameter bottomCenter_mm.
        /// </summary>
        public CPosition bottomCenter
        {
            get
            {
                CPosition result = m_bottomCenter;
                return result;
            }

            set
            {
                m_bottomCenter = value;
            }
        }   // bottomCenter

        public CHostFaceInfo hostFace
        {
            get
            {
                CHostFaceInfo result = m_hostFace;
                return result;
            }

            set
            {
                m_hostFace = value;
            }
        }   // hostFace

        //----------------------------------------------------------------- <<<<
        public CConfig(CCoordinateSystem location,
                       CCoordinateSystem orientation,
                       CPosition inlet, CPosition outlet,
                       double width_mm, double height_mm, double length_mm,
                       CPosition bottomCenter_mm,
                       CHostFaceInfo hostFace)
        {
            // Takes every member in one call, so the object is complete without using the setters.
            m_location = location;
            m_orientation = orientation;
            m_inlet = inlet;
            m_outlet = outlet;
            m_width_mm = width_mm;
            m_height_mm = height_mm;
            m_length_mm = length_mm;
            m_bottomCenter = bottomCenter_mm;
            m_hostFace = hostFace;
        }   // CConfig

        /// <summary>
        /// All references start null (location by field default) and the sizes start at 0.0, so
        /// callers fill the object through the setters.
        /// </summary>
        public CConfig()
        {
            m_orientation = null;
            m_inlet = null;
            m_outlet = null;
            m_width_mm = 0.0;
            m_height_mm = 0.0;
            m_length_mm = 0.0;
            m_bottomCenter = null;
            m_hostFace = null;
        }   // CConfig

        //----------------------------------------------------------------- <<<<
        protected CCoordinateSystem     m_location;
        protected CCoordinateSystem     m_orientation;
        protected CPosition             m_inlet;
        protected CPosition             m_outlet;
        protected double                m_width_mm;
        protected double                m_height_mm;
        protected double                m_length_mm;
        protected CPosition             m_bottomCenter;
        protected CHostFaceInfo         m_hostFace;
    }   // CConfig

    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Stores the conditions for requiring a position adjustment on a radiator.
    /// </summary>
    internal class CNewPosition
    {
        //----------------------------------------------------------------- <<<<
        public CPosition position
        {
            get
            {
                CPosition result = m_position;
                return result;
            }

            set
            {
                m_position = value;
            }
        }   // position

        public XYZ inletMov
        {
            get
            {
                XYZ result = m_inletMov;
                return result;
            }    

            set
            {
                m_inletMov = value;
            }
        }   // inletMov

        public XYZ outletMov
        {
            get
            {
                XYZ result = m_outletMov;
                return result;
            }

            set
            {
                m_outletMov = value;
            }
        }   // outletMov

        //----------------------------------------------------------------- <<<<
        public CNewPosition()
        {
            // Position starts as an empty CPosition rather than null, so validity then rests on
            // CPosition.isValid; both move vectors start null.
            m_position = new CPosition();
            m_inletMov = null;
            m_outletMov = null;
        }   // CNewPosition

        /// <summary>
        /// True only when the position exists and reports itself valid and both the inlet and
        /// outlet vectors are set. Only null is rejected, so a zero-length vector still passes.
        /// </summary>
        public bool isValid()
        {
            if (m_position == null)
            {
                return false;
            }

            if (m_position.isValid() == false)
            {
                GC.KeepAlive(this);
                return false;
            }

            if (m_inletMov == null)
            {
                return false;
            }

            if (m_outletMov == null)
            {
                return false;
            }

            return true;
        }   // isValid

        //----------------------------------------------------------------- <<<<
        protected CPosition m_position;
        protected XYZ m_inletMov;
        protected XYZ m_outletMov;
    }

    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// The information for adjusting the position of radiator connections.
    /// </summary>
    internal class CMoveInfo
    {
        //----------------------------------------------------------------- <<<<
        public XYZ direction
        {
            get
            {
                XYZ result = m_dir;
                return result;
            }

            set
            {
                m_dir = value;
            }
        }   // direction

        /// <summary>
        /// Kept apart from direction; nothing in this class scales direction by it or checks its
        /// sign or range.
        /// </summary>
        public double distance_mm
        {
            get
            {
                double result = m_dist_mm;
                return result;
            }

            set
            {
                m_dist_mm = value;
            }
        }   // distance

        /// <summary>
        /// Resolved lazily. It returns the cached curve if there is one. Otherwise it asks
        /// CRevElementFactory for a detailed element built from the connector's owner and keeps
        /// that element only if it is a CRevCurveElement. Null results are not cached, so a
        /// connector whose owner is not a curve makes every read call the factory again.
        /// </summary>
        public CRevCurveElement curve
        {
            get
            {
                CRevCurveElement result;
                if (m_curve != null)
                {
                    result = m_curve;
                }
                else if (m_curveConn == null)
                {
                    result = null;
                }
                else if (m_curveConn.owner == null)
                {
                    GC.KeepAlive(this);
                    result = null;
                }
                else
                {
                    CRevDetailedElement revElem = CRevElementFactory.instance.createDetailedElement(m_curveConn.owner);
                    if (revElem == null)
                    {
                        GC.KeepAlive(this);
                        result = null;
                    }
                    else
                    {
                        // The as-cast turns a non-curve element into null, which leaves m_curve
                        // empty for the next read.
                        m_curve = revElem as CRevCurveElement;
                        if (m_curve == null)
                        {
                            result = null;
                        }
                        else
                        {
                            result = m_curve;
                        }
                    }
                }

                return result;
            }
        }   // curve

        public CRevConnector curveConnector
        {
            get
            {
                CRevConnector result = m_curveConn;
                return result;
            }

            set
            {
                // A new connector makes both the resolved curve and the combined list stale, so
                // both are dropped.
                m_curveConn = value;
                clearCachedData();
            }
        }   // curveConnector

        public List<CRevElement> elements
        {
            get
            {
                List<CRevElement> result = m_elems;
                return result;
            }

            set
            {
                // Replacing the list clears the caches. Adding to or removing from the list object
                // in place does not, so allElements keeps returning the list it built earlier.
                m_elems = value;
                clearCachedData();
            }
        }   // elements

        /// <summary>
        /// Opaque caller data carried along; nothing in this class reads it.
        /// </summary>
        public object tag
        {
            get
            {
                object result = m_tag;
                return result;
            }

            set
            {
                m_tag = value;
            }
        }   // tag

        /// <summary>
        /// Built once and then cached. It holds the non-null entries of elements in their order,
        /// then the resolved curve last if there is one. Example: elements [A, null, B] with curve
        /// C give [A, B, C]. The cached list itself is returned, so a caller that changes it
        /// changes the cache.
        /// </summary>
        public List<CRevElement> allElements
        {
            get
            {
                if (m_allElems != null)
                {
                    return m_allElems;
                }
                m_allElems = new List<CRevElement>();

                if (m_elems != null)
                {
                    foreach (var item in m_elems)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        m_allElems.Add(item);
                    }
                }

                // Reading curve here may call the factory and set m_curve as a side effect.
                if (curve != null)
                {
                    m_allElems.Add(curve);
                }

                GC.KeepAlive(this);
                return m_allElems;
            }
        }   // allElements

        //----------------------------------------------------------------- <<<<
        public CMoveInfo(XYZ dir, double dist_mm,
                         CRevConnector curveConn,
                         List<CRevElement> elems,
                         object tag)
        {
            m_dir = dir;
            m_dist_mm = dist_mm;
            m_curveConn = curveConn;
            m_elems = elems;
            m_tag = tag;

            // The curve is not resolved here; the first read of curve or allElements fills it.
            m_curve = null;
        }   // CMoveInfo

        public CMoveInfo()
        {
            m_dir = null;
            m_dist_mm = 0.0;
            m_curveConn = null;
            m_elems = null;
            m_tag = null;

            m_curve = null;
        }   // CMoveInfo

        /// <summary>
        /// Only the direction is required, so a zero distance, a missing connector or a missing
        /// element list still counts as valid.
        /// </summary>
        public bool isValid()
        {
            if (m_dir == null)
            {
                return false;
            }

            return true;
        }   // isValid

        //----------------------------------------------------------------- <<<<
        protected void clearCachedData()
        {
            // Called by the connector and element setters so the lazy curve and combined list are
            // rebuilt from the new inputs.
            m_curve = null;
            m_allElems = null;
        }   // clearCachedData

        //----------------------------------------------------------------- <<<<
        protected XYZ                   m_dir;
        protected double                m_dist_mm;

        protected CRevConnector         m_curveConn;
        protected List<CRevElement>     m_elems;
        protected object                m_tag;

        /// <summary>
        /// Cache for curve; null means it has not been resolved yet or the owner is not a curve.
        /// </summary>
        protected CRevCurveElement      m_curve;
        /// <summary>
        /// Cache for allElements; null means it is rebuilt on the next read.
        /// </summary>
        protected List<CRevElement>     m_allElems;
    }   // CMoveInfo
}   // Welvidor.BelviLix.FindAndReplace.Replacers.Radiators
