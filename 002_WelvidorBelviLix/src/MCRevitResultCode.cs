// Codes of the add-in's own result messages (CRevResultMessage.code). Their numbers are unknown and no
// code compares them: plain unique numbers.
namespace Welvidor.BelviLix
{
    public enum MCRevitResultCode
    {
        RoutingGeneralError = 1003001,
        RoutingOrthoNoCorner = 1003002,
        RoutingFailedUseManual = 1003003,
        CablePacketNoStartPoint = 1003004,
        PacketConnectionErrorGeneral = 1003005,
    }
}
