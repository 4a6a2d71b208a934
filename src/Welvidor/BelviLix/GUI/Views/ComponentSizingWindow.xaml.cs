/*
 * Code-behind for a WindowBase-derived window; its constructor only loads the paired XAML.
 */
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class ComponentSizingWindow : WindowBase
    {
        public ComponentSizingWindow()
        {
            InitializeComponent();
        }
    }
}
