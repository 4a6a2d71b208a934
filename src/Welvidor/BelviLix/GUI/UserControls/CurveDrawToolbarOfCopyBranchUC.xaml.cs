/*
 * Toolbar control derived from CRevBaseToolBarUC whose two handlers copy the view model's IsMirror
 * and IsCopy flags into its CopyBranchData object when the matching options change.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for CurveDrawToolbarOfCopyBranchUC.xaml
    /// </summary>
    public partial class CurveDrawToolbarOfCopyBranchUC : CRevBaseToolBarUC
    {
        public CurveDrawToolbarOfCopyBranchUC()
        {
            InitializeComponent();
        }

        private void OnMirrorChanged(object sender, RoutedEventArgs e)
        {
            // Nothing is copied when DataContext is null or of another type.
            var viewModel = this.DataContext as CRevToolBarCopyBranchVM;

            // The value is read from the view model, not the sender, so the view model's flag must
            // already hold the new state when this event fires.
            if (viewModel != null)
                viewModel.CopyBranchData.IsMirror = viewModel.IsMirror;
        }

        private void OnCopyChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as CRevToolBarCopyBranchVM;

            if (viewModel != null)
                viewModel.CopyBranchData.IsCopy = viewModel.IsCopy;
        }
    }
}
