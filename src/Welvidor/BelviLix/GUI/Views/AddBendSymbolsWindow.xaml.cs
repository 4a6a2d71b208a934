/*
 * Code-behind for a WindowBase-derived window whose constructor only builds the XAML-declared
 * element tree and adds no handlers or state.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for AddBendSymbolsWindow.xaml
    /// </summary>
    public partial class AddBendSymbolsWindow : WindowBase
    {
        public AddBendSymbolsWindow()
        {
            InitializeComponent();
            
        }
    }
}
