/*
 * Holds one coordinate system for an array layout in a private field, read and replaced through
 * coordSystem.
 */
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Install
{
    internal class CRevArrayLayoutContext
    {
        public CoordinateSystem coordSystem
        {
            get
            {
                return m_coordSys;
            }
            set
            {
                m_coordSys = value;
            }
        }

        private CoordinateSystem m_coordSys;
    }
}
