/*
 * Code-behind for a window whose whole content and layout come from its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for LegendToolWindow.xaml
    /// </summary>
    public partial class LegendToolWindow : WindowBase
    {
        public LegendToolWindow()
        {
            // Builds the controls declared in the XAML; without this call the window opens empty.
            InitializeComponent();
        }
    }
}
