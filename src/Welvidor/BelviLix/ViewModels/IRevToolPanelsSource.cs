using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A tool bar window's view model: the panels (CRevToolbarPanelVM) its window shows.
    /// </summary>
    public interface IRevToolPanelsSource
    {
        ListCollectionView ToolPanels { get; }
    }
}
