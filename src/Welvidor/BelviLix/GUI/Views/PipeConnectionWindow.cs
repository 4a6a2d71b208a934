/*
 * Modeless window hosting a supplied user control in a preview area, widening when the preview is
 * expanded and narrowing when it collapses. It opens in the collapsed layout.
 */
using System.Windows;
using System.Windows.Controls;
#pragma warning disable CA1416

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for PipeConnectionWindow.xaml
    /// </summary>
    public partial class PipeConnectionWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase, Interfaces.IRevUserControlHost
    {
        static readonly double CollpasedMinWidth = 440;
        static readonly double ExpandedMinWidth = 830;
        public PipeConnectionWindow()
		{
			InitializeComponent();
            SetExpanded(false);
        }

        public void SetUserControl(UserControl userControl)
		{
			this.previewUC.PreviewControl = userControl;
		}

        private void OnPreviewExpanded(object sender, RoutedEventArgs e)
		{
			SetExpanded(true);
		}

        private void OnPreviewCollapsed(object sender, RoutedEventArgs e)
		{
			SetExpanded(false);
		}

		/// <summary>
		/// Collapsed pins MinWidth and MaxWidth to 440 and clears Width, so the window stays 440
		/// wide. Expanded sets Width to 830, which can still grow, since MaxWidth becomes
		/// double.MaxValue.
		/// </summary>
		private void SetExpanded(bool expanded)
		{
			this.MinWidth = expanded ? ExpandedMinWidth : CollpasedMinWidth;
			this.MaxWidth = expanded ? double.MaxValue : CollpasedMinWidth;
			this.Width = expanded ? ExpandedMinWidth : double.NaN;
        }
    }
}
