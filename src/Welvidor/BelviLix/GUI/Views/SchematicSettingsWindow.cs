/*
 * Code-behind for a WindowBase-derived window. The constructor's only job is to build the
 * components declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CA1416 

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SchematicSettingsWindow.xaml
    /// </summary>
    public partial class SchematicSettingsWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
    {
        public SchematicSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
