// Stand-in for the native engine's connector gender lookup in the virtual database (male/female ends of round duct products); no engine here: the gender is what the database keeps for the connector, none by default.

internal static unsafe partial class NativeMethods
{
    internal static CQpd.connectionTypeId connectorGender(CQbase* virtualDb, long elementId, int connectorId)
    {
        return (CQpd.connectionTypeId)NativeHeap.Get<int>(virtualDb, "gender:" + elementId + ":" + connectorId);
    }
}
