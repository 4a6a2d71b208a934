/*
 * Code-behind for a toolbar control derived from CRevBaseToolBarUC; it declares no members and
 * only loads its XAML in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.ViewModels;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CrossingMethodSelectionToolBarUC.xaml
    /// </summary>
    public partial class CrossingMethodSelectionToolBarUC : CRevBaseToolBarUC
    {
        public CrossingMethodSelectionToolBarUC()
        {
            InitializeComponent();
        }
    }
}
