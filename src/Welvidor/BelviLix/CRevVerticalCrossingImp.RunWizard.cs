namespace Welvidor.BelviLix
{
    public partial class CRevVerticalCrossingImp
    {
        /// <summary>
        /// The vertical crossing is set up in its own window, not by a wizard: the engine goes on
        /// unless that window was closed or the operation cancelled.
        /// </summary>
        public override bool runWizard()
        {
            return !m_closeRequested && !cancelOperation;
        }
    }
}
