using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Contracts.Views;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;
using PRCommandValueAdapter = Welvidor.BelviLix.GUI.Utils.CommandValueAdapter;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class CablePacketRoutingWindow : WindowBase
    {
        /// <summary>
        /// The Select button routes to OnCancelButton_Click and the size and reference buttons to
        /// OnHideButton_Click, all handled in WindowBase.
        /// </summary>
        public CablePacketRoutingWindow()
        {
            InitializeComponent();
        }
    }
}
