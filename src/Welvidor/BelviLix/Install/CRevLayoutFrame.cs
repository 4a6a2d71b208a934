/*
 * Pairs an untyped layout object, which is fixed at construction, with a coordinate system that
 * callers may assign and replace later.
 */
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Install
{
    internal class CRevLayoutFrame
    {

        public CRevLayoutFrame(object le)
        {
            m_layoutObject = le;
        }

        public object layoutObject
        {
            get
            {
                return m_layoutObject;
            }
        }

        public CoordinateSystem layoutCs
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

        private object m_layoutObject;

        /// <summary>
        /// Holds its type's default value until layoutCs is assigned, because the constructor does
        /// not set it.
        /// </summary>
        private CoordinateSystem m_coordSys;
    }
}
