/*
 * Holds one symbol connection point: a settable id plus an origin, direction and normal fixed at
 * construction. addConnectionPoint in CRevMcsUserSymbol moves the origin by a transform and passes
 * direction and normal unchanged.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
    public class CRevQmdConnectionPoint
    {
        private short m_id;

        private XYZ m_origin;

        private XYZ m_direction;

        private XYZ m_normal;

        /// <summary>
        /// Only the id can change after construction; the three vectors have getters only.
        /// </summary>
        public short id
        {
            get
            {
                short id = m_id;
                return id;
            }
            set
            {
                m_id = value;
            }
        }

        public XYZ origin
        {
            get
            {
                XYZ origin = m_origin;
                return origin;
            }
        }

        public XYZ direction
        {
            get
            {
                XYZ direction = m_direction;
                return direction;
            }
        }

        public XYZ normal
        {
            get
            {
                XYZ normal = m_normal;
                return normal;
            }
        }

        /// <summary>
        /// Vectors are stored as given, with no normalization or null check.
        /// </summary>
        public CRevQmdConnectionPoint(short id, XYZ origin, XYZ direction, XYZ normal)
        {
            m_id = id;
            m_origin = origin;
            m_direction = direction;
            m_normal = normal;
        }
    }
}
