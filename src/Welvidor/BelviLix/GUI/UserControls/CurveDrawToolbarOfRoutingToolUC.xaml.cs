/*
 * Code-behind for a toolbar control derived from CRevBaseToolBarUC; it declares no members and
 * only loads its XAML in the constructor.
 */
using Welvidor.BelviLix.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CurveDrawToolbarOfRoutingToolUC.xaml
    /// </summary>
    public partial class CurveDrawToolbarOfRoutingToolUC : CRevBaseToolBarUC
    {
        public CurveDrawToolbarOfRoutingToolUC()
        {
            InitializeComponent();
        }
    }
}
