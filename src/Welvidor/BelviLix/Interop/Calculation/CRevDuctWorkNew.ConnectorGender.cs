namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctWorkNew
    {
        /// <summary>
        /// The gender (connection type) of the connector's end as the virtual database gives it;
        /// CON_NON when it has none.
        /// </summary>
        public static unsafe CQpd.connectionTypeId connectorGender(CQbase* virtualDb, CRevConnector connector)
        {
            if (virtualDb == null || connector == null)
                return CQpd.connectionTypeId.CON_NON;
            return NativeMethods.connectorGender(virtualDb, connector.ownerId64, connector.connector.Id);
        }
    }
}
