using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>View model of a group of check boxes (MultipleCheckBoxesUC); RiserDiagramVM only holds it, so it has no members of its own yet.</summary>
    public class CRevMultipleCheckBoxesVM : VMBase
    {
    }
}
