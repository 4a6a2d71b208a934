/*
 * Supplies demand lists through the provider interface. The environment list is one empty list,
 * created once and handed out by reference. The application list is rebuilt on every read and
 * holds a single shared-parameter-definition demand. Both properties are virtual, so a subclass
 * can replace either set.
 */
using System.Collections.Generic;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Returns default environment demands. Currently none.
    /// </summary>
    public class CRevDefaultEnvDemandProvider : Welvidor.BelviLix.Interfaces.IRevEnvironmentDemandProvider
    {
        private List<IRevEnvironmentDemand> m_demands;

        public CRevDefaultEnvDemandProvider()
        {
            m_demands = new List<IRevEnvironmentDemand>();
        }

        #region IRevEnvironmentDemandProvider Members
        public virtual List<Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand> environmentDemands
        {
            get { return m_demands; }
        }

        public virtual List<Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand> applicationDemands
        {
            get
            {
                List<Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand> reDemands = new List<IRevEnvironmentDemand>();
                // Because a new list is built on each call, callers can add to or reorder the
                // result without changing what later reads return.
                reDemands.Add(new CRevSharedParamDefinitionDemand());

                return reDemands;
            }
        }

        #endregion
    }
}
