namespace Welvidor.BelviLix
{
    /// <summary>
    /// Result codes of the wire and cable packet routing, carried in result messages.
    /// </summary>
    public enum MCRevitResultCode
    {
        RoutingGeneralError = 1,
        RoutingOrthoNoCorner,
        RoutingFailedUseManual,
        CablePacketNoStartPoint,
        PacketConnectionErrorGeneral,
    }
}
