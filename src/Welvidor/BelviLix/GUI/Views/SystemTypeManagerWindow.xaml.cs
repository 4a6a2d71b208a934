/*
 * Code-behind that adds nothing beyond loading the window's XAML through InitializeComponent.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SystemTypeManagerWindow.xaml
    /// </summary>
    public partial class SystemTypeManagerWindow : WindowBase
    {
        public SystemTypeManagerWindow() : base()
        {
            InitializeComponent();
        }
    }
}
