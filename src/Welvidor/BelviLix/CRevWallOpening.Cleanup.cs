namespace Welvidor.BelviLix
{
    public partial class CRevWallOpening
    {
        /// <summary>
        /// Lets go of the wall, the opening instance and its outline.
        /// </summary>
        private void cleanup()
        {
            m_wall = null;
            m_instance = null;
            m_instanceOrgin = null;
            m_curveArray = null;
        }
    }
}
