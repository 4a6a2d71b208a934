/*
 * Holds sprinkler data: a configuration with an inlet and an outlet position, and a target
 * position with a pipe length change and an exact-match flag. Both classes are plain mutable
 * holders, and only CNewPosition validates, looking at its position alone.
 */
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler
{
    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Stores connections of a sprinkler definition.
    /// </summary>
    internal class CConfig
    {
        //----------------------------------------------------------------- <<<<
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
        }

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
        }

        //----------------------------------------------------------------- <<<<
        public CConfig(CPosition inlet, CPosition outlet)
        {
            // Both positions are stored as given; either may be null.
            m_inlet = inlet;
            m_outlet = outlet;
        }   // CConfig

        public CConfig()
        {
            m_inlet = null;
            m_outlet = null;
        }   // CConfig

        //----------------------------------------------------------------- <<<<
        protected CPosition   m_inlet;
        protected CPosition   m_outlet;
    }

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

        /// <summary>
        /// A plain double with no range check; it starts at 0.
        /// </summary>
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

        public bool exactMatch
        {
            // The U1 marshalling attributes only change how the bool crosses into unmanaged code,
            // as a single byte; managed callers see an ordinary bool.
            [return: MarshalAs(UnmanagedType.U1)] get
            {
                bool result = m_exactMatch;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                m_exactMatch = value;
            }
        }

        //----------------------------------------------------------------- <<<<
        public CNewPosition()
        {
            // Position starts as an empty CPosition, so validity rests on CPosition.isValid;
            // exactMatch starts false.
            m_position = new CPosition();
            m_pipeLengthChange_mm = 0;
            m_exactMatch = false;
        }

        /// <summary>
        /// True only when the position exists and reports itself valid; pipeLengthChange_mm and
        /// exactMatch are not checked, so a zero change passes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isValid()
        {
            if (m_position == null)
            {
                return false;
            }

            if (m_position.isValid() == false)
            {
                System.GC.KeepAlive(this);
                return false;
            }

            return true;
        }   // isValid

        //----------------------------------------------------------------- <<<<
        protected CPosition               m_position;
        protected double                  m_pipeLengthChange_mm;
        protected bool                    m_exactMatch;
    }   // CNewPosition
}   // Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler
