/*
 * Code-behind holding only a constructor that calls InitializeComponent to create this WindowBase
 * window's XAML content.
 */
using System.Windows;
using UserControl = System.Windows.Controls.UserControl;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for LabelWindow.xaml
    /// </summary>
    public partial class LabelWindow : WindowBase
    {
        public LabelWindow()
        {
            InitializeComponent();
        }
    }
}
