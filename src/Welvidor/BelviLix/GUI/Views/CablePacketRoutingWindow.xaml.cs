/*
 * Code-behind for a WindowBase-derived window whose constructor only loads its XAML-defined
 * content.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class CablePacketRoutingWindow : WindowBase
    {
        public CablePacketRoutingWindow()
        {
            InitializeComponent();
        }
    }
}
