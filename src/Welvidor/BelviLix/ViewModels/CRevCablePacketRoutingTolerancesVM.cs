using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model of the cable packet routing tool bar.
    /// </summary>
    public class CRevCablePacketRoutingTolerancesVM : VMBase
    {
    }
}
