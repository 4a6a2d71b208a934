/*
 * Holds a viewport position and rotation. The default constructor places it at the origin with no
 * rotation. Position can be read and written, while rotation can only be set through its property.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevViewLocation
    {
        protected XYZ m_pos;
        protected ViewportRotation m_rotation;

        #region Construction and destruction
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rot"></param>
        public CRevViewLocation(XYZ pos, ViewportRotation rot)
        {
            //'-----------------
            m_pos = pos;
            m_rotation = rot;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public CRevViewLocation()
        {
            //'-------------
            m_pos = new XYZ();
            // The default is point (0, 0, 0) with rotation None.
            m_rotation = ViewportRotation.None;
        }
        #endregion

        #region Public properties
        public XYZ position
        {
            set => m_pos = value;
            get => m_pos;
        }

        public ViewportRotation rotation
        {
            set => m_rotation = value;
        }
        #endregion
    }
}
