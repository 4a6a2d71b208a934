/*
 * Holds the data for moving or replacing a sewer point. It covers a configuration of connection
 * positions with a size, a target position with a list of move vectors, and the move to apply to
 * connected elements. The classes are plain holders, and only CMoveInfo has logic. That logic
 * resolves the curve behind its connector on first use and caches it together with a combined
 * element list. Setting the connector or the element list clears those caches so the next read
 * rebuilds them.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.SewerPoints
{
    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Stores a detailed description of a connector on a sewer water.
    /// </summary>
    internal class CConfig
    {
        //----------------------------------------------------------------- <<<<
        public List<CPosition> connections
        {
            get
            {
                // Returns the list object held, so changes a caller makes to it show up in this
                // configuration.
                List<CPosition> result = m_conns;
                return result;
            }
            set
            {
                m_conns = value;
            }
        }

        /// <summary>
        /// Read-only; the size comes only from the constructor and stays null after the
        /// parameterless one.
        /// </summary>
        public DimensionData size_mm
        {
            get
            {
                DimensionData result = m_size_mm;
                return result;
            }
        }   // size_mm

        //----------------------------------------------------------------- <<<<
        public CConfig(List<CPosition> conns, DimensionData size_mm)
        {
            // Keeps the caller's list object itself rather than a copy.
            m_conns = conns;
            m_size_mm = size_mm;
        }   // CConfig

        public CConfig()
        {
            m_conns = null;
            m_size_mm = null;
        }   // CConfig

        //----------------------------------------------------------------- <<<<
        protected List<CPosition>     m_conns;
        protected DimensionData       m_size_mm;
    }   // CConfig

    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Stores the conditions for requiring a position adjustment on a sewer node.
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
        }

        /// <summary>
        /// Starts null; nothing here ties its length to the number of connections in the
        /// configuration.
        /// </summary>
        public List<XYZ> connMovs
        {
            get
            {
                List<XYZ> result = m_connMovs;
                return result;
            }
            set
            {
                m_connMovs = value;
            }
        }

        //----------------------------------------------------------------- <<<<
        public CNewPosition()
        {
            // Position starts as an empty CPosition, not null; this class has no validity check
            // for either member.
            m_position = new CPosition();
            m_connMovs = null;
        }

        //----------------------------------------------------------------- <<<<
        protected CPosition     m_position;
        protected List<XYZ>     m_connMovs;
    }

    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// The information for adjusting the position of sewer connections.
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
        /// Resolved lazily. It returns the cached curve, or otherwise has CRevElementFactory build
        /// a detailed element from the connector's owner and keeps it only when it is a
        /// CRevCurveElement. A null or non-curve result is not cached, so the factory is asked
        /// again on each read.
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
                        // The as-cast yields null for non-curve elements, leaving m_curve unset.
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
                // Changing the connector drops the cached curve and combined list, which would
                // otherwise describe the old connector.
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
                // Only assigning a new list clears the caches; editing the current list in place
                // leaves allElements stale.
                m_elems = value;
                clearCachedData();
            }
        }   // elements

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
        /// Built once and cached: the non-null entries of elements in order, followed by the
        /// resolved curve if any. Example: [A, null, B] with curve C give [A, B, C]. The cached
        /// list itself is returned.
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

                // Reading curve may call the factory and fill m_curve.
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
        /// Only the direction is required; distance, connector and elements are not checked.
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
            // Used by the setters so both lazy values are recomputed from the new inputs.
            m_curve = null;
            m_allElems = null;
        }   // clearCachedData

        //----------------------------------------------------------------- <<<<
        protected XYZ                   m_dir;
        protected double                m_dist_mm;

        protected CRevConnector         m_curveConn;
        protected List<CRevElement>     m_elems;
        protected object                m_tag;

        protected CRevCurveElement      m_curve;
        protected List<CRevElement>     m_allElems;
    }   // CMoveInfo
}   // Welvidor.BelviLix.FindAndReplace.Replacers.SewerPoints
