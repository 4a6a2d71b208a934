/*
 * Holds the data for this sprinkler replacer. It covers a configuration of one connector position
 * and a size, and the pipe curve at the sprinkler connection together with any old reducer and
 * flange. It also covers a target position with a pipe length change. CCurveInfo is filled once
 * through its constructor and is read-only afterwards. Its two old-part lengths are computed on
 * each read through Module1.azur, giving 0 when the part is absent. Each class offers isValid so
 * callers can test it before acting on it.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler2
{
    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// A configuration of sprinkler in a simple way.
    /// </summary>
    internal class CConfig
    {
        /// <summary>
        /// Read-only, and no constructor sets the members, so they stay null unless a derived class
        /// fills them.
        /// </summary>
        public CPosition connector
        {
            get
            {
                CPosition result = m_conn;
                return result;
            }
        }

        public DimensionData size_mm
        {
            get
            {
                DimensionData result = m_size_mm;
                return result;
            }
        }

        /// <summary>
        /// True only when both the connector position and the size are set.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isValid()
        {
            if (m_conn == null)
            {
                return false;
            }
            
            if (m_size_mm == null)
            {
                return false;
            }

            return true;
        }   // isValid

        //----------------------------------------------------------------- <<<<
        protected CPosition             m_conn;
        protected DimensionData         m_size_mm;
    }   // CConfig

    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Contains information about the curve defined at sprinkler connection.
    /// </summary>
    internal class CCurveInfo
    {
        /// <summary>
        /// Everything is fixed here; the old reducer and flange may be null, which makes their
        /// length properties return 0.
        /// </summary>
        public CCurveInfo(CRevCurveElement curve, CRevConnector conn,
                          CRevDetailedElement oldReducer, CRevDetailedElement oldFlange,
                          double lengthChangeLimit_mm, double newReducerLength_mm)
        {
            m_curve = curve;
            m_conn = conn;
            m_oldReducer = oldReducer;
            m_oldFlange = oldFlange;
            m_lengthChangeLimit_mm = lengthChangeLimit_mm;
            m_newReducerLength_mm = newReducerLength_mm;
        }   // CCurveInfo

        public CRevCurveElement curve
        {
            get
            {
                CRevCurveElement result = m_curve;
                return result;
            }
        }

        public CRevConnector conn
        {
            get
            {
                CRevConnector result = m_conn;
                return result;
            }
        }

        public CRevDetailedElement oldReducer
        {
            get
            {
                CRevDetailedElement result = m_oldReducer;
                return result;
            }
        }

        public CRevDetailedElement oldFlange
        {
            get
            {
                CRevDetailedElement result = m_oldFlange;
                return result;
            }
        }

        public double oldReducerLength_mm
        {
            get
            {
                // Computed through Module1.azur on every read rather than stored; 0 when there is
                // no old reducer.
                double result = m_oldReducer != null ? Module1.azur(m_oldReducer) : 0;
                GC.KeepAlive(this);
                return result;
            }
        }

        public double oldFlangeLength_mm
        {
            get
            {
                // Computed on every read in the same way; 0 when there is no old flange.
                double result = m_oldFlange != null ? Module1.azur(m_oldFlange) : 0;
                GC.KeepAlive(this);
                return result;
            }
        }

        public double lengthChangeLimit_mm
        {
            get
            {
                double result = m_lengthChangeLimit_mm;
                return result;
            }
        }

        public double newReducerLength_mm
        {
            get
            {
                double result = m_newReducerLength_mm;
                return result;
            }
        }

        /// <summary>
        /// Requires the curve and its connector to be both present or both absent. A sprinkler with
        /// no curve at all is valid, but a curve without a connector, or the reverse, is not.
        /// Reducer, flange and lengths are not checked.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isValid()
        {
            if ((curve != null) && (conn == null))
            {
                return false;
            }

            if ((curve == null) && (conn != null))
            {
                return false;
            }
            
            return true;
        }   // isValid

        //----------------------------------------------------------------- <<<<
        protected CRevCurveElement      m_curve;
        protected CRevConnector         m_conn;
        protected CRevDetailedElement   m_oldReducer;
        protected CRevDetailedElement   m_oldFlange;
        protected double                m_lengthChangeLimit_mm;
        protected double                m_newReducerLength_mm;
    }   // CCurveInfo

    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Stores the conditions for requiring a position adjustment on a sprinkler.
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

        public double pipeLengthChange_mm
        {
            get
            {
                double result = m_pipeLengthChange_mm;
                return result;
            }
            set
            {
                m_pipeLengthChange_mm = value;
            }
        }

        //----------------------------------------------------------------- <<<<
        public CNewPosition()
        {
            // Position starts null, so isValid is false until one is assigned.
            m_position = null;
            m_pipeLengthChange_mm = 0;
        }

        /// <summary>
        /// Only the position is checked; the length change may be any value, including 0.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isValid()
        {
            if (m_position == null)
            {
                return false;
            }

            return true;
        } // isValid

        //----------------------------------------------------------------- <<<<
        protected CPosition               m_position;
        protected double                  m_pipeLengthChange_mm;
    }   // CNewPosition

}   // Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler2
