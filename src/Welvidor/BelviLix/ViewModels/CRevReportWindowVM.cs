using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model of a report window (the IFC export report).
    /// </summary>
    public class CRevReportWindowVM : WindowVM
    {
    }
}
