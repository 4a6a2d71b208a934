/*
 * Code-behind for a WindowBase-derived window whose constructor only loads its XAML through
 * InitializeComponent. It adds no event handlers, fields or state of its own.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.UserControls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatchManagerWindow.xaml
    /// </summary>
    public partial class BatchManagerWindow : WindowBase
    {
        public BatchManagerWindow()
        {
            InitializeComponent();
        }
    }
}
