using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Commands.Addins;
using Welvidor.BelviLix.GUI.Utils;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;
using PRBackgroundOperation = Welvidor.BelviLix.Commands.Addins.BackgroundOperation;
using PRCommandValueAdapter = Welvidor.BelviLix.GUI.Utils.CommandValueAdapter;
using PRMethodArgumentToMethodInfoConverter = Welvidor.BelviLix.GUI.Utils.MethodArgumentToMethodInfoConverter;
using Welvidor.WPFAPI.Contracts.Views;
using Welvidor.WPFAPI.Views.UserControls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatchManagerWindow.xaml
    /// </summary>
    public partial class BatchManagerWindow : WindowBase
    {
        /// <summary>
        /// The filter box and the hints panel are only declared in XAML; their content and
        /// filtering come through the DataContext, not from this class.
        /// </summary>
        public BatchManagerWindow()
        {
            InitializeComponent();
        }
    }
}
