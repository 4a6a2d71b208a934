namespace Welvidor.BelviLix
{
    public partial class CRevRadiatorConnImp
    {
        /// <summary>
        /// The engine routes the connection with the pipe route wizard this command holds.
        /// </summary>
        public override unsafe CRouteWizard* createRouteWizard()
        {
            return m_pipeWizard;
        }
    }
}
