using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A row of a report grid (the Excel import comparison).
    /// </summary>
    public class CRevGridRowVM : VMBase
    {
    }
}
