/*
 * Code-behind for a modeless window that hosts a preview user control and resizes itself as its
 * preview section expands or collapses. Both handlers route through SetExpanded, and the
 * constructor calls it after InitializeComponent so the window opens collapsed.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;
using static Welvidor.WPFAPI.Utils.StaticDialogUtils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for RigidToFlexPipeWindow.xaml
    /// </summary>
    public partial class RigidToFlexPipeWindow : ModelessWindowBase, IRevUserControlHost

    {
        private static readonly double CollpasedMinWidth = 435;
        private static readonly double ExpandedMinWidth = 755;

        public RigidToFlexPipeWindow()
          : base()
        {
            this.InitializeComponent();
            this.SetExpanded(false);
        }
        /// <summary>
        /// Puts the given control into the previewUC element, which is how an IRevUserControlHost
        /// receives its content.
        /// </summary>
        public void SetUserControl(UserControl userControl)
        {
            previewUC.PreviewControl = userControl;
        }

        #region event handlers

        private void OnPreviewExpanded(object sender, RoutedEventArgs e)
        {
            this.SetExpanded(true);
        }

        private void OnPreviewCollapsed(object sender, RoutedEventArgs e)
        {
            this.SetExpanded(false);
        }

        #endregion

        #region Internal methods

        #endregion

        #region private methods

        private void SetExpanded(bool expanded)
        {
            this.MinWidth = expanded ? ExpandedMinWidth : CollpasedMinWidth;
            // When collapsed, MaxWidth equals MinWidth, so the window is pinned at 435 wide; when
            // expanded, only the 755 minimum applies.
            this.MaxWidth = expanded ? double.MaxValue : CollpasedMinWidth;
            // On collapse, NaN clears any explicit width and leaves the 435 minimum and maximum
            // pair to set it; on expand, the width starts at 755.
            this.Width = expanded ? ExpandedMinWidth : double.NaN;
        }
        #endregion
    }
}
