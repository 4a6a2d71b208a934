/*
 * Code-behind that only loads the window's XAML through InitializeComponent.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for WireDrawOptionsWindow.xaml
    /// </summary>
    public partial class WireDrawOptionsWindow : WindowBase
    {
        public WireDrawOptionsWindow() : base()
        {
            InitializeComponent();
        }
    }
}
