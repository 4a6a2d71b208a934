using System.Windows;


namespace BelviLix.Plugins.Clash.UI.Views;
/// <summary>
/// Interaction logic for RangeInforUI.xaml
/// </summary>
public partial class RangeInforUI : Window
{
    /// <summary>
    /// The window is built entirely from its XAML, with no other setup.
    /// </summary>
    public RangeInforUI()
    {
        InitializeComponent();
    }
}
