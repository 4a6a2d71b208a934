namespace Welvidor.BelviLix
{
    public abstract partial class CRevCrossingImp
    {
        /// <summary>Resets the per-command state, so each command starts with no request pending.</summary>
        public virtual void init()
        {
            m_closeRequested = false;
            m_okRequested = false;
            m_crossingMethodChanged = false;
            m_settingsErrorMsg = null;
        }
    }
}
