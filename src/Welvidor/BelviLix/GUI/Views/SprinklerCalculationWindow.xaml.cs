/*
 * Code-behind for a window that widens when its preview section expands and narrows when it
 * collapses. Both handlers call SetExpanded, and the constructor calls it after
 * InitializeComponent so the window opens at the collapsed size.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Controls;
using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SprinklerCalculationWindow.xaml
    /// </summary>
    public partial class SprinklerCalculationWindow : WindowBase
    {
        private static readonly double CollpasedMinWidth = 470;
        private static readonly double ExpandedMinWidth = 850;

        public SprinklerCalculationWindow() : base()
        {
            InitializeComponent();
            SetExpanded(false);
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
            // Width is reset to the minimum on every toggle, 850 on expand and 470 on collapse, so
            // a window the user has widened snaps back; MaxWidth is left as it is.
            this.Width = expanded ? ExpandedMinWidth : CollpasedMinWidth;
        }
        #endregion
    }
}
