/*
 * Code-behind for a WindowBase window that does nothing but initialize the components declared in
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CA1416 

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for InheritParameterValuesWindow.xaml
    /// </summary>
    public partial class InheritParameterValuesWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
    {
        public InheritParameterValuesWindow()
        {
            InitializeComponent();
        }
    }
}
