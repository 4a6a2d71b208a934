namespace Welvidor.BelviLix
{
    public partial class CRevWallAnalyser
    {
        /// <summary>
        /// Lets go of the wall and its level.
        /// </summary>
        private void cleanup()
        {
            m_wall = null;
            m_levelId = null;
        }
    }
}
