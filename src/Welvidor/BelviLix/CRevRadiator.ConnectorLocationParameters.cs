namespace Welvidor.BelviLix
{
    public partial class CRevRadiator
    {
        /// <summary>
        /// After a type change, gives the radiator instance the connection ids of its supply and
        /// return connector positions (the numbering setInstanceParameters writes and the
        /// property manager reads back). True when an id was changed.
        /// </summary>
        public static bool updateConnectorLocationParameters(CRevElement item)
        {
            bool updated = false;
            updated |= copyConnectorPosition(item, "Supply_connector_position", "inletConnectionId");
            updated |= copyConnectorPosition(item, "Return_connector_position", "outletConnectionId");
            return updated;
        }

        private static bool copyConnectorPosition(CRevElement item, string positionParam, string connectionIdParam)
        {
            int position;
            int connectionId;
            if (!item.Parameters.tryGetValue(positionParam, out position) || !item.Parameters.paramExists(connectionIdParam)
                || (item.Parameters.tryGetValue(connectionIdParam, out connectionId) && connectionId == position))
                return false;
            return item.Parameters.setValue<int>(connectionIdParam, position);
        }
    }
}
