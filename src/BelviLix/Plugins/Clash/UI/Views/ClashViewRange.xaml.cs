using System.Windows;


namespace BelviLix.Plugins.Clash.UI.Views;
/// <summary>
/// Interaction logic for ClashViewRange.xaml
/// </summary>
public partial class ClashViewRange: Window
{
    /// <summary>
    /// The window is built entirely from its XAML, with no other setup.
    /// </summary>
    public ClashViewRange()
    {
        InitializeComponent();
    }
}
