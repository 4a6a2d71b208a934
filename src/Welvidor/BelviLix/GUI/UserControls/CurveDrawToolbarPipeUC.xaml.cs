/*
 * Code-behind for a toolbar control derived from CRevBaseToolBarUC; it adds no members and only
 * loads its XAML.
 */
using Welvidor.BelviLix.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CurveDrawToolbarPipeUc.xaml
    /// </summary>
    public partial class CurveDrawToolbarPipeUC : CRevBaseToolBarUC
    {
        public CurveDrawToolbarPipeUC()
        {
            InitializeComponent();
        }
    }
}
