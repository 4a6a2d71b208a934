/*
 * Code-behind for a WindowBase dialog that only loads its XAML layout.
 */
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
public partial class ProjectGeneralizationOptionsWindow : WindowBase
{
    public ProjectGeneralizationOptionsWindow()
    {
        InitializeComponent();
    }
}
}
