using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>View model of the select-all check box over a group of check boxes; RiserDiagramVM only holds it, so it has no members of its own yet.</summary>
    public class CRevCheckBoxSelectAllVM : VMBase
    {
    }
}
